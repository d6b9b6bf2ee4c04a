/*
 * Checks the home menu scene, which the tests build by hand. BuildHome assembles the HomeMenu with
 * its tabs, caption and three menus: the character pick, the versus choice and the stage select.
 * Each test then presses buttons by their scene path, steps frames and reads which menu roots are
 * active, what matchInfo holds and which scene was loaded. A menu switch takes two frames: both
 * menus are up after the first and the old one is gone after the second. Own must run before
 * BuildHome so that the pick lists the added character.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class JobHomeMenuTests : GameTest
{
	/// <summary>
	/// The tests tell which menu is shown from the activeSelf of these three roots.
	/// </summary>
	GameObject p1Object, vsObject, stageObject;
	P1SelectMenu p1;
	CharactorSelect select;
	CaptionMenu caption;
	/// <summary>
	/// The bottom tab sprites, in button order. Their colour marks the current tab: after the VS
	/// button, tab 0 reads gray and tab 1 white.
	/// </summary>
	UISprite[] tabs = new UISprite[6];
	UIPanel stagePanel;

	// The HomeMenu scene as its scripts look it up: the transfer objects, "Cameras", the main camera
	// and the character stand, then the scene root with the top buttons, the bottom tabs, the
	// caption and the three menus of a match (UI Roots with their buttons). Opens it (3 frames).
	void BuildHome()
	{
		// Player 1B is player 1's character in its other wear, as the AI pick test shows.
		foreach(string wear in new[] { "Player 0", "Player 1", "Player 2", "Player 1B" }) {
			CharacterPrefab(wear);
		}
		Make("Players", Make("Transfer Objects"));
		Make("Cameras");
		Make<Camera>("Main Camera").transform.position = new Vector3(0, 1, -5);
		select = Make<CharactorSelect>("Charactor Select");

		GameObject root = Make("HomeMenu", null, "Scene Root");
		HomeMenu home = root.AddComponent<HomeMenu>();
		Button("VS Button", root);
		Button("Top Button", root);
		home.bottomMenu = Make<BottomMenu>("Bottom Menu", root);
		// Needs six slots, one per tab sprite filled below.
		home.bottomMenu.buttons = new GameObject[6];
		for(int i = 0; i < 6; i++) {
			tabs[i] = Make<UISprite>("Tab " + i, home.bottomMenu.gameObject);
			home.bottomMenu.buttons[i] = tabs[i].gameObject;
		}
		caption = home.captionMenu = Make<CaptionMenu>("Caption", root);
		caption.captionLabel = Make<UILabel>("Caption Label", caption.gameObject);
		caption.backButton = Make("Back Mark", caption.gameObject);

		p1Object = Make("P1 Select", root, "UI Root");
		p1 = home.p1SelectMenu = p1Object.AddComponent<P1SelectMenu>();
		p1.homeMenu = home;
		p1.charactorSelect = home.charactorSelect = select;
		p1.powerSlider = Make<UISlider>("Power Slider", p1Object);
		p1.leftButtonObject = Button("Left Button", p1Object);
		p1.rightButtonObject = Button("Right Button", p1Object);
		Button("Back Button", p1Object);
		Button("Decide Button", p1Object);

		vsObject = Make("VS Select", root, "UI Root");
		VSSelectMenu vs = home.vsSelectMenu = vsObject.AddComponent<VSSelectMenu>();
		vs.homeMenu = home;
		vs.P1SelectObject = p1Object;
		Button("vsAI Button", vsObject);
		Button("Watch Button", vsObject);
		Button("Back Button", vsObject);

		stageObject = Make("Stage Select", root, "UI Root");
		StageSelectMenu stage = home.stageSelectMenu = stageObject.AddComponent<StageSelectMenu>();
		stage.homeMenu = home;
		stagePanel = stage.mainPanel = Make<UIPanel>("Stage Panel", stageObject);
		// Each stage page is 320 wide, so the arrow test expects the panel at -320 after one page
		// and at -640 after two.
		stagePanel.clipRange = new Vector4(0, 0, 320, 320);
		// It starts disabled. The arrow test steps 70 frames after each press before it reads the
		// panel position.
		stagePanel.gameObject.AddComponent<SpringPanel>().enabled = false;
		stage.leftButtonObject = Button("Left Button", stageObject);
		stage.rightButtonObject = Button("Right Button", stageObject);
		Button("Back Button", stageObject);
		Button("Decide Button", stageObject);
		Steps(3);
	}

	// A character model as Charactors/<wear>: the touch colliders of its front (breast) and back
	// (waist) lie one behind the other on the line through the screen centre.
	static void CharacterPrefab(string wear)
	{
		GameObject prefab = EngineHost.NewPrefab(wear);
		EngineHost.RegisterResource("Charactors/" + wear, prefab);
		prefab.AddComponent<Animation>();
		prefab.AddComponent<PlayerScript>();
		Make("Skl_breast", prefab).transform.localPosition = new Vector3(0, 1, 0);
		Make("Skl_waist", prefab).transform.localPosition = new Vector3(0, 1, 0.5f);
		prefab.transform.FindChild("Skl_breast").gameObject.AddComponent<BoxCollider>();
		prefab.transform.FindChild("Skl_waist").gameObject.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// Adds to the personal gears every character goods item whose serial matches. With no match,
	/// nothing is added. Own(2) puts character 2 in the pick next to character 1, while character 0
	/// stays unowned.
	/// </summary>
	static void Own(int serial)
	{
		ArrayList goods = new ArrayList();
		GoodsInfo.GetResource(goods);
		foreach(GoodsInfo item in goods) {
			if(item.goodsType == GoodsInfo.GoodsType.Charactor && item.serial == serial) {
				GlobalScript.Instance.personalInfo.AddGears(item);
			}
		}
	}

	// A press on a shown button of the home scene (Find sees active objects only).
	static void Press(string path)
	{
		// GameObject.Find misses inactive objects, so the NotNull assert also checks that the
		// button is on screen.
		GameObject button = GameObject.Find("HomeMenu/" + path);
		Assert.NotNull(button);
		Click(button);
	}

	static void Touch(TouchPhase phase, float x)
	{
		// Only x varies. The row stays at 320 and the three frames let the pick react to the
		// phase.
		EngineHost.SetTouches(new Touch(phase, new Vector2(x, 320)));
		Steps(3);
	}

	string Shown()
	{
		// The instantiated model's name, such as "Player 1(Clone)".
		return select.currentCharactor.name;
	}

	[Fact]
	public void TopButtonsSwitchInTwoStepsBackWalksTheHistoryToTitleAndTheTabIsRememberedAcrossRuns()
	{
		BuildGlobalObjects();
		BuildHome();
		Assert.True(p1Object.activeSelf);
		Assert.False(vsObject.activeSelf || stageObject.activeSelf || caption.backButton.activeSelf);
		string p1Caption = caption.captionLabel.text;

		// Decide moves to the stage select in two steps. After one frame both menus are active;
		// after the second, P1 is off and the back mark and a new caption appear.
		Press("P1 Select/Decide Button");
		Steps(1);
		Assert.True(stageObject.activeSelf && p1Object.activeSelf);
		Steps(1);
		Assert.False(p1Object.activeSelf);
		Assert.True(caption.backButton.activeSelf);
		Assert.NotEqual(p1Caption, caption.captionLabel.text);

		// Back walks the history to P1, which restores its caption and hides the back mark.
		Press("Stage Select/Back Button");
		Steps(2);
		Assert.True(p1Object.activeSelf);
		Assert.False(stageObject.activeSelf || caption.backButton.activeSelf);
		Assert.Equal(p1Caption, caption.captionLabel.text);

		Press("VS Button");
		Steps(2);
		Assert.True(vsObject.activeSelf);
		Assert.False(p1Object.activeSelf);
		Assert.Equal(new[] { Color.gray, Color.white }, new[] { tabs[0].color, tabs[1].color });
		// The VS menu has nothing before it in its history, so Back loads Title after one frame.
		Press("VS Select/Back Button");
		Steps(1);
		Assert.Equal(new[] { "Title" }, loaded);
		AssertNoErrors();

		// After a restart, the VS menu opens at once with tab 1 white, so the chosen tab survives
		// across runs.
		Restart();
		BuildGlobalObjects();
		BuildHome();
		Assert.True(vsObject.activeSelf);
		Assert.False(p1Object.activeSelf);
		Assert.Equal(Color.white, tabs[1].color);
		AssertNoErrors();
	}

	[Fact]
	public void TapsWhileAMenuSwitchIsPendingAreIgnoredThenTopGoesToTitle()
	{
		BuildGlobalObjects();
		BuildHome();
		Press("VS Button");
		// This Top press comes while the VS switch is pending, so it is dropped: nothing loads and
		// VS still opens.
		Press("Top Button");
		Steps(2);
		Assert.Empty(loaded);
		Assert.True(vsObject.activeSelf);
		Assert.False(p1Object.activeSelf);
		Press("Top Button");
		Steps(1);
		Assert.Equal(new[] { "Title" }, loaded);
		AssertNoErrors();
	}

	[Fact]
	public void ThePickStepsThroughOwnedCharactersWithTheirStatsAndDecideGoesToStageSelect()
	{
		Own(2);
		BuildGlobalObjects();
		BuildHome();
		Assert.Equal("Player 1(Clone)", Shown());
		// The slider shows the character's power: 0.3 for character 1 and 0.25 for character 2.
		Assert.Equal(0.3f, p1.powerSlider.sliderValue, 3);

		Press("P1 Select/Right Button");
		// Forty frames let the stand turn to the next model and bring its x back to 0.
		Steps(40);
		Assert.Equal("Player 2(Clone)", Shown());
		Assert.Equal(0.25f, p1.powerSlider.sliderValue, 3);
		Assert.Equal(0f, select.transform.localPosition.x);

		// A swipe to the left steps on, over character 0 that is not owned.
		Touch(TouchPhase.Began, 480);
		// A move from x 480 to 330, 150 to the left, counts as a swipe.
		Touch(TouchPhase.Moved, 330);
		Steps(40);
		Assert.Equal("Player 1(Clone)", Shown());
		Assert.Equal(0.3f, p1.powerSlider.sliderValue, 3);

		// Kept before Decide, because Decide renames the model and moves it under Players as
		// Player0.
		GameObject model = select.currentCharactor;
		Press("P1 Select/Decide Button");
		Steps(2);
		Assert.True(stageObject.activeSelf);
		Assert.Equal(1, GlobalScript.Instance.matchInfo.playersCharactorIndex[0]);
		Assert.Equal("Players/Player0", model.transform.parent.name + "/" + model.name);
		AssertNoErrors();
	}

	[Fact]
	public void TheAiMayTakeAnyCharacterAndATouchThatTurnsItsBackAngersIt()
	{
		BuildGlobalObjects();
		BuildHome();
		Press("VS Button");
		Steps(2);
		// With vsAI, Decide on player 1's pick opens player 2's pick, which starts on character 2.
		Press("VS Select/vsAI Button");
		Steps(2);
		Press("P1 Select/Decide Button");
		Assert.Equal("Player 2(Clone)", Shown());
		Press("P1 Select/Right Button");
		Steps(40);
		Assert.Equal("Player 1B(Clone)", Shown());	// player 1's character, in its other wear
		Press("P1 Select/Right Button");
		Steps(40);
		Assert.Equal("Player 0(Clone)", Shown());	// not owned

		// The touch at x 480 hits the model and angers it. Its shown power becomes 1000 while the
		// personal info keeps 400 for character 0. A second touch calms it and a third angers it
		// again, so Decide stores anger for player 2.
		Touch(TouchPhase.Began, 480);
		Assert.True(select.angryFlag);
		Assert.True(select.GetCurrentPlayerScript().IsTouching());
		Assert.Equal(1000, select.GetCurrentPlayerScript().charactorInfo.power);
		Assert.Equal(400, GlobalScript.Instance.personalInfo.charactorsInfo[0].power);
		Touch(TouchPhase.Began, 480);
		Assert.False(select.angryFlag);
		Touch(TouchPhase.Began, 480);

		Press("P1 Select/Decide Button");
		Steps(2);
		Assert.True(stageObject.activeSelf);
		// Player 1 keeps character 1, and the AI takes character 0 even though it is not owned.
		Assert.Equal(new[] { 1, 0 }, GlobalScript.Instance.matchInfo.playersCharactorIndex);
		Assert.Equal(new[] { false, true }, GlobalScript.Instance.matchInfo.playerAnger);
		AssertNoErrors();
	}

	[Fact]
	public void VersusWatchAndVsAiSetUpTwoPlayersAndOpenTheCharacterPick()
	{
		BuildGlobalObjects();
		BuildHome();
		MatchInfo match = GlobalScript.Instance.matchInfo;
		Press("VS Button");
		Steps(2);
		// Watch sets two players, both AI, and opens the pick with playerNumber 2.
		Press("VS Select/Watch Button");
		Steps(2);
		Assert.True(p1Object.activeSelf);
		Assert.False(vsObject.activeSelf);
		Assert.Equal(2, match.playerNumber);
		Assert.Equal(2, p1.playerNumber);
		Assert.Equal(new[] { true, true }, match.playerAI);

		// Back returns to the VS menu. vsAI then makes only player 2 an AI.
		Press("P1 Select/Back Button");
		Steps(2);
		Press("VS Select/vsAI Button");
		Steps(2);
		Assert.True(p1Object.activeSelf);
		Assert.Equal(new[] { false, true }, match.playerAI);
		AssertNoErrors();
	}

	// The arrow of the page's far side hides on the first and last pages.
	static bool[] Arrows()
	{
		return new[] { GameObject.Find("HomeMenu/Stage Select/Left Button") != null, GameObject.Find("HomeMenu/Stage Select/Right Button") != null };
	}

	[Fact]
	public void StageSelectArrowsMoveThePageAndDecideSetsTheStageAndFadesIntoTheMatch()
	{
		BuildGlobalObjects();
		BuildHome();
		Press("P1 Select/Decide Button");
		Steps(2);
		// On the first page, only the left arrow shows.
		Assert.Equal(new[] { true, false }, Arrows());

		Press("Stage Select/Left Button");
		// Each Left press slides the panel 320 to the left, and 70 frames let it settle.
		Steps(70);
		Assert.Equal(new Vector3(-320, 0, 0), stagePanel.transform.localPosition);
		Assert.Equal(new[] { true, true }, Arrows());
		Press("Stage Select/Left Button");
		Steps(70);
		Assert.Equal(-640f, stagePanel.transform.localPosition.x);
		Assert.Equal(new[] { false, true }, Arrows());
		Press("Stage Select/Right Button");
		Steps(70);

		Press("Stage Select/Decide Button");
		// The stage index is set at the press, from the page shown (page 1 here).
		Assert.Equal(1, GlobalScript.Instance.matchInfo.stageIndex);
		// GameMatch loads only after the fade: not within 20 frames, but within 60.
		Steps(20);
		Assert.Empty(loaded);
		Steps(40);
		Assert.Equal(new[] { "GameMatch" }, loaded);
		AssertNoErrors();
	}
}
