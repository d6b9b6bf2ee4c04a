using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobMissionResultTests : GameTest
{
	static PersonalInfo Personal { get { return GlobalScript.Instance.personalInfo; } }

	/// <summary>The home menu's mission panel: the list grid, its item prefab and the menus a choice opens.</summary>
	static void BuildMissionMenu()
	{
		GameObject root = Make("Mission Menu", null, "Scene Root");
		MissionMenu menu = root.AddComponent<MissionMenu>();
		Make("Mission Grid", Make("Mission Panel", root));
		menu.missionItemPrefab = EngineHost.NewPrefab("Mission Item");
		menu.missionItemPrefab.AddComponent<ButtonSuport>();
		for(int i = 1; i <= 10; i++) {
			Make("Star" + i, menu.missionItemPrefab);
		}
		foreach(string name in new[] { "Ticket Number Label", "Description Label", "Clear Label" }) {
			Make<UILabel>(name, menu.missionItemPrefab);
		}
		// The other menus of the home scene, hidden as HomeMenu leaves them.
		GameObject menus = Make("Menus");
		menus.SetActive(false);
		menu.homeMenu = Make<HomeMenu>("Home Menu", menus);
		menu.p1SelectMenu = Make<P1SelectMenu>("P1 Select Menu", menus);
		menu.p1SelectMenu.charactorSelect = Make<CharactorSelect>("Charactor Select", menus);
		menu.p1SelectMenu.leftButtonObject = Make("Left Button", menus);
		menu.p1SelectMenu.rightButtonObject = Make("Right Button", menus);
	}

	/// <summary>The GameMatch scene, loaded as the character pick leaves it: under Transfer Objects.</summary>
	static void BuildMatch()
	{
		GameScript game = BuildMatchScene();
		if(GameObject.Find("/Transfer Objects/Players") == null) {
			GameObject player = (GameObject)UnityEngine.Object.Instantiate(game.playerPrefab);
			player.name = "Player0";
			player.transform.parent = Make("Players", Make("Transfer Objects")).transform;
		}
		game.transform.parent.gameObject.AddComponent<GameMatch>();
	}

	/// <summary>The GameResult scene: the row prefabs, their panel, the effect group and the two buttons.</summary>
	static GameResult BuildResult()
	{
		GameObject root = Make("GameResult", null, "Scene Root");
		GameResult result = root.AddComponent<GameResult>();
		result.pointItemPrefab = EngineHost.NewPrefab("Point Item");
		result.pointItemPrefab.AddComponent<TweenPosition>();
		foreach(string name in new[] { "Label", "AddLabel", "PointLabel" }) {
			Make<UILabel>(name, result.pointItemPrefab);
		}
		result.separatorPrefab = EngineHost.NewPrefab("Separator");
		result.panelObject = Make("Panel", root);
		result.effectGroup = Make("Effect Group", root);
		result.effectGroup.SetActive(false);
		Button("Restart Button", root);
		Button("Select Charactor Button", root);
		return result;
	}

	static PlayerInfo Player()
	{
		return GameObject.Find("MatchMaker").GetComponent<GameScript>().playersInfo[0] as PlayerInfo;
	}

	/// <summary>Picks the mission of that list index in the mission menu, then loads the match as the stage select does.</summary>
	void StartMission(int index, int tickets)
	{
		BuildGlobalObjects();
		GlobalScript.Instance.matchInfo.Reset(true);	// one player, as the home menu sets it
		Personal.ticket = tickets;
		GlobalScript.Instance.IsReplay = false;
		scenes["GameMatch"] = BuildMatch;
		scenes["GameResult"] = () => BuildResult();
		BuildMissionMenu();
		Steps(1);
		Click(GameObject.Find("Mission Item " + index));
		GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.GameMatch);
		Steps(2);
		Tap();	// skips the stage introduction
	}

	/// <summary>
	/// One ball: three taps (gauge, power, spin), the throw animation's event, the host's physics
	/// tipping over the first standing pins, the ball reaching the goal.
	/// </summary>
	static void Bowl(int pins)
	{
		StepUntil(() => Player().state == PlayerInfo.State.InputThrow && Player().inputThrow.state == InputThrowScript.State.Position);
		for(int i = 0; i < 3; i++) {
			Tap();
			Steps(1);
		}
		StepUntil(() => Player().state == PlayerInfo.State.PlayerThrowAnimation);
		Player().playerObject.SendMessage("ThrowNow");
		StepUntil(() => Player().state == PlayerInfo.State.Throw);
		foreach(Transform pin in GameObject.Find("Pins").transform) {
			if(pins > 0 && pin.name.StartsWith("pin") && pin.gameObject.activeSelf) {
				pin.localRotation = Quaternion.Euler(90f, 0f, 0f);
				pins--;
			}
		}
		Player().ballObject.SendMessage("OnTriggerEnter", GameObject.Find("Goal_collision").GetComponent<BoxCollider>());
		StepUntil(() => Player().state != PlayerInfo.State.Throw);
		Steps(40);
	}

	static int StandingPins()
	{
		int count = 0;
		foreach(Transform pin in GameObject.Find("Pins").transform) {
			count += (pin.name.StartsWith("pin") && pin.gameObject.activeSelf) ? 1 : 0;
		}
		return count;
	}

	[Fact]
	public void TheMissionListShowsStarsTicketsAndClearsAndTooFewTicketsGivesAMessage()
	{
		BuildGlobalObjects();
		Personal.clearedMissions = "3";
		Personal.ticket = 1;
		BuildMissionMenu();
		Steps(1);

		Transform grid = GameObject.Find("Mission Grid").transform;
		Assert.Equal(32, grid.childCount);
		Transform third = grid.FindChild("Mission Item 2");
		Assert.True(third.FindChild("Star3").gameObject.activeSelf);
		Assert.False(third.FindChild("Star4").gameObject.activeSelf);
		Assert.Equal("  2", third.FindChild("Ticket Number Label").GetComponent<UILabel>().text);
		Assert.True(third.FindChild("Clear Label").GetComponent<UILabel>().enabled);
		Assert.False(grid.FindChild("Mission Item 0/Clear Label").GetComponent<UILabel>().enabled);

		Click(third.gameObject);	// costs two tickets, one is held
		Assert.Equal(GlobalObjects.MessageType.ConfirmOKMessage, SceneFlow.GetGlobalObjects().CurrentMesage);
		Assert.Null(GlobalScript.Instance.matchInfo.missionInfo);
		AssertNoErrors();
	}

	[Fact]
	public void AMissionCostsItsTicketsPresetsThePinsAndPaysItsCoinsOnAClearRecordedOnce()
	{
		StartMission(2, 5);	// two tickets, pins 1 to 6 already down, leave only the last pin
		StepUntil(() => Player().state == PlayerInfo.State.InputThrow);
		Assert.Equal(3, Personal.ticket);
		Assert.Equal(4, StandingPins());
		Bowl(3);
		StepUntil(() => loaded.Contains("GameResult"));
		Steps(2);
		Assert.Equal(200, Personal.coin);
		Assert.Equal("3", Personal.clearedMissions);
		// The mission counters, MissionOver1 to MissionAllOver, count each mission once.
		Assert.Equal(Enumerable.Repeat(1, 7), GlobalScript.Instance.starReward.counter.count.Skip((int)StarReward.Reward.MissionOver1).Take(7));

		// Restart asks to spend the tickets again, then plays the mission anew.
		Click(GameObject.Find("Restart Button"));
		Click(GameObject.Find("OK Cancel/OK Button"));
		StepUntil(() => loaded.FindAll(s => s == "GameMatch").Count == 2);
		Assert.False(GlobalScript.Instance.matchInfo.missionInfo.cleared);
		Steps(2);
		Tap();
		Bowl(3);
		StepUntil(() => loaded.FindAll(s => s == "GameResult").Count == 2);
		Steps(2);
		Assert.Equal(400, Personal.coin);
		Assert.Equal("3", Personal.clearedMissions);
		Assert.Equal(Enumerable.Repeat(1, 7), GlobalScript.Instance.starReward.counter.count.Skip((int)StarReward.Reward.MissionOver1).Take(7));

		// One ticket left: restart only says so.
		Click(GameObject.Find("Restart Button"));
		Assert.Equal(GlobalObjects.MessageType.ConfirmOKMessage, SceneFlow.GetGlobalObjects().CurrentMesage);
		AssertNoErrors();

		Restart();
		Assert.Equal(400, Personal.coin);
		Assert.Equal(1, Personal.ticket);
		Assert.True(Personal.IsClearedMission(3));
	}

	[Theory]
	[InlineData(0, "10", true)]			// rule 1: a strike
	[InlineData(0, "9", false)]
	[InlineData(1, "7 3", true)]		// rule 2: a spare, not a strike
	[InlineData(1, "10", false)]
	[InlineData(2, "4", false)]			// rule 3: the aimed pin must stay
	[InlineData(3, "10 10 5 0", true)]	// rule 4: 40 points in three frames, the last a final frame
	[InlineData(4, "10 10 10", true)]	// rule 5: three strikes in a row
	[InlineData(4, "10 9 1 10", false)]
	[InlineData(5, "10 7 3", true)]		// rule 6: spare or strike in every frame
	[InlineData(5, "5 4", false)]
	[InlineData(6, "10 6 4", true)]		// rule 7: strike and spare alternate
	[InlineData(6, "10 10", false)]
	[InlineData(7, "7", true)]			// no rule id: every pin down
	[InlineData(7, "6", false)]
	public void EachMissionAppliesItsClearRuleAndEndsAfterItsLastBall(int index, string balls, bool cleared)
	{
		StartMission(index, 5);
		foreach(string ball in balls.Split(' ')) {
			Assert.DoesNotContain("GameResult", loaded);
			Bowl(int.Parse(ball));
		}
		StepUntil(() => loaded.Contains("GameResult"));
		MissionInfo mission = GlobalScript.Instance.matchInfo.missionInfo;
		Assert.Equal(cleared, mission.cleared);
		Assert.Equal(cleared, Personal.IsClearedMission(mission.id));
		AssertNoErrors();
	}

	[Theory]
	[InlineData(1, 120, 0, 3, 0, 1, 0, 3, 1000, 10)]	// single play: own pink pins, a gold pin is 1000 coins
	[InlineData(2, 150, 100, 2, 5, 0, 1, 7, 1000, 11)]	// a win takes the loser's pink and gold pins
	[InlineData(2, 100, 150, 4, 1, 1, 0, 0, 0, 12)]		// a loss gives up its own
	[InlineData(2, 100, 100, 4, 9, 0, 1, 4, 0, 9)]		// a draw keeps them
	public void TheResultAddsPointsPinsAndCoinsToTheSavedTotals(int players, int points, int otherPoints,
		int pink, int otherPink, int gold, int otherGold, int tickets, int coins, int rows)
	{
		Personal.score = 9600;
		Personal.ticket = 10;
		Personal.coin = 500;
		MatchInfo match = GlobalScript.Instance.matchInfo;
		match.playerNumber = players;
		match.resultScores = new[] { new Score(), new Score() };
		match.resultScores[0].totalPoint = points;
		match.resultScores[0].totalStrikePins = 150;
		match.resultScores[0].totalSparePins = 60;
		match.resultScores[0].totalSplitPins = 100;
		match.resultScores[0].totalPinkPins = pink;
		match.resultScores[0].totalGoldPins = gold;
		match.resultScores[1].totalPoint = otherPoints;
		match.resultScores[1].totalPinkPins = otherPink;
		match.resultScores[1].totalGoldPins = otherGold;
		GameResult result = BuildResult();
		Steps(1);
		Assert.Equal(rows, result.panelObject.transform.childCount);
		AssertNoErrors();

		Restart();
		Assert.Equal(9600 + points + 310, Personal.score);
		// The saved score, now over 10000, is PointOver10000's count.
		Assert.Equal(Personal.score, GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.PointOver10000]);
		Assert.True(GlobalScript.Instance.starReward.counter.flag[(int)StarReward.Reward.PointOver10000]);
		Assert.Equal(10 + tickets, Personal.ticket);
		Assert.Equal(500 + coins, Personal.coin);
	}

	[Theory]
	[InlineData("Restart Button", "GameMatch")]
	[InlineData("Select Charactor Button", "HomeMenu")]
	public void TheResultRestartsTheMatchOrGoesHome(string button, string scene)
	{
		MatchInfo match = GlobalScript.Instance.matchInfo;
		match.playerNumber = 2;
		match.resultScores = new[] { new Score(), new Score() };
		GameObject transfer = Make("Transfer Objects");
		UnityEngine.Object.DontDestroyOnLoad(Make("Players", transfer).transform.parent.gameObject);
		// The home scene holds Transfer Objects of its own, for the character pick.
		scenes["HomeMenu"] = () => {
			Make("Players", Make("Transfer Objects"));
			Make<CharactorSelect>("Charactor Select");
		};
		BuildGlobalObjects();
		Steps(1);
		BuildResult();
		Steps(1);
		Click(GameObject.Find(button));
		StepUntil(() => loaded.Contains(scene));
		Steps(1);
		bool restart = scene == "GameMatch";
		Assert.Equal(restart, transfer != null);
		Assert.Equal(restart ? 2 : 1, match.playerNumber);
		if(!restart) {
			GameObject players = GameObject.Find("/Transfer Objects/Players");
			GameObject.Find("Charactor Select").GetComponent<CharactorSelect>().ModelHide();
			Assert.False(players.activeSelf);
		}
		AssertNoErrors();
	}
}
