/*
 * Checks the match's view: the replay, the stage introduction, the cameras, the split camera and
 * the pause menu. BuildMatch lays out a one-player match with an angry AI bowler beside a
 * hand-built GameMatchUI scene: a score, name and pin root, a pin wipe panel, a menu button and a
 * hidden menu window. The tests report trigger contacts through Report and step frames between
 * checks. PlayIntroAndStartTheThrow brings a test to the moment the ball leaves the hand. The
 * pause tests read Time.timeScale, which the menu sets to 0 and back to 1.
 */
using System;
using SFGI;
using UI_AssetCreater;
using UnityEngine;
using Xunit;

public class JobMatchViewTests : GameTest
{
	GlobalObjects global;
	GameScript game;
	GameCameraScript gameCamera;
	Camera pinsCamera;
	Camera uiCamera;
	MenuWindow menu;
	GameObject menuButton;

	/// <summary>
	/// The match's first player, the only one BuildMatch sets up.
	/// </summary>
	PlayerInfo Player { get { return (PlayerInfo)game.playersInfo[0]; } }
	Transform Ball { get { return Player.ballObject.transform; } }

	/// <summary>
	/// A one-player match with an AI bowler (it throws without the gauge) as the GameMatch and
	/// GameMatchUI scenes hold it: the objects the scripts Find, the fields they read, the prefabs
	/// they Instantiate.
	/// </summary>
	void BuildMatch(int stageIndex = 0)
	{
		// Kept so that the quit test can read the confirm message box.
		global = BuildGlobalObjects();
		MatchInfo matchInfo = GlobalScript.Instance.matchInfo;
		matchInfo.Reset(true);
		matchInfo.playerAI[0] = true;
		// An angry AI throws at full power without spin, as the match tests check, so no throw
		// input is needed.
		matchInfo.playerAnger[0] = true;
		matchInfo.stageIndex = stageIndex;
		// With an endless clip, ThrowWaitCamera never ends by itself during a test.
		EngineHost.SetClipLength("ThrowWaitCamera", float.PositiveInfinity);
		game = BuildMatchScene(stageIndex);

		gameCamera = GameObject.Find("Game Camera").GetComponent<GameCameraScript>();
		// Sits beside the GameScript under the match scene's parent, with the game, pins and
		// player cameras set.
		CamerasScript cameras = Make<CamerasScript>("Cameras", game.transform.parent.gameObject);
		cameras.gameCamera = gameCamera.camera;
		cameras.pinsCamera = pinsCamera = Make<Camera>("Pins Camera", cameras.gameObject);
		cameras.playerCamera = Make<Camera>("Player Camera", Make("Player Camera Base", cameras.gameObject));

		GameObject uiRoot = Make("GameMatchUI", null, "Scene Root");
		uiCamera = Make<Camera>("Camera", uiRoot);
		uiCamera.gameObject.AddComponent<UICamera>();
		GameMatchUI ui = uiRoot.AddComponent<GameMatchUI>();
		ui.scoreUIRoot = Make<UIRoot>("Score UI Root", uiRoot);
		ui.nameUIRoot = Make<UIRoot>("Name UI Root", uiRoot);
		ui.pinUIRoot = Make<UIRoot>("Pin UI Root", uiRoot);
		GameObject pinPanel = Make("Pin_Panel", ui.pinUIRoot.gameObject);
		pinPanel.transform.localPosition = new Vector3(0f, 0f, 5f);
		// Gives the pin wipe a hit area. The intro test taps on the match UI and on this wipe and
		// expects the introduction to go on.
		pinPanel.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
		GameObject offset = Make("Offset", pinPanel);
		for(int i = 1; i <= 10; i++) {
			// Pin_01 to Pin_10, each with a Background sprite.
			Make<UISlicedSprite>("Background", Make("Pin_" + i.ToString("00"), offset));
		}
		menuButton = Button("Menu Button", uiRoot);
		// The intro test expects this collider disabled during the introduction and enabled after
		// it.
		menuButton.AddComponent<BoxCollider>();
		ui.menuWindow = menu = Make<MenuWindow>("Menu Window", uiRoot);
		menu.gameObject.tag = "UI Root";
		Button("Resume Button", menu.gameObject);
		Button("Exit Button", menu.gameObject);
		// The menu starts hidden. The menu tests expect it shown with time stopped after a click
		// or the back key.
		menu.gameObject.SetActive(false);
	}

	static void BackKey()
	{
		// The back key is set on the Android platform and held for one step only, so it counts as
		// a single press.
		EngineHost.Platform = RuntimePlatform.Android;
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.Escape, false);
	}

	static GameObject Child(Component parent, string name)
	{
		return parent.transform.FindChild(name).gameObject;
	}

	/// <summary>The stage clip until a tap, then the fades out and in.</summary>
	static void EndIntro()
	{
		// Sixty frames of stage clip, the tap, then 90 frames for the fade out and in.
		Steps(60);
		Tap();
		Steps(90);
	}

	/// <summary>The stage clip until a tap, the fade, then the bowler's throw animation.</summary>
	void PlayIntroAndStartTheThrow()
	{
		Steps(60);
		Tap();
		StepUntil(() => Player.state == PlayerInfo.State.PlayerThrowAnimation);
		// Sends the animation event the throw clip would send, which lets the ball go.
		Player.playerObject.SendMessage("ThrowNow");
		EngineHost.Step();
	}

	static void Report(GameObject target, string message, string colliderName)
	{
		target.SendMessage(message, GameObject.Find(colliderName).collider);
	}

	[Fact]
	public void ReplayPlaysTheThrowFromTheReplayAreaAtHalfSpeedUntilATapThenResumes()
	{
		BuildMatch();
		PlayIntroAndStartTheThrow();
		Vector3 headPin = GameObject.Find("Pins/pin01").transform.localPosition;
		Report(Player.ballObject, "OnTriggerEnter", "ReplayArea_collision");
		EngineHost.Step();
		// Read one step after the ball enters the replay area, where the replay later starts.
		float startZ = Ball.localPosition.z, cameraStartZ = gameCamera.transform.localPosition.z;
		float speedZ = Player.ballObject.rigidbody.velocity.z;
		Steps(30);
		Report(Player.ballObject, "OnTriggerEnter", "Goal_collision");
		StepUntil(() => Player.state == PlayerInfo.State.Replay);
		Vector3 ballAtEnd = Ball.localPosition, cameraAtEnd = gameCamera.transform.localPosition;

		EngineHost.Step();
		// The tolerance grows with the ball's speed.
		Assert.Equal(startZ, Ball.localPosition.z, Math.Abs(speedZ * 0.04f));
		Assert.Equal(cameraStartZ, gameCamera.transform.localPosition.z, Math.Abs(speedZ * 0.04f));
		// During the replay, the replay pins replace the real ones, which GameObject.Find no
		// longer sees.
		Assert.True(GameObject.Find("Pins/Replay/pin01").activeSelf);
		Assert.Null(GameObject.Find("Pins/pin01"));
		Steps(10);
		float z = Ball.localPosition.z;
		Steps(60);
		// Sixty frames move the ball by half of its z velocity: the replay runs at half speed.
		Assert.Equal(speedZ * 0.5f, Ball.localPosition.z - z, 0.001f);
		// The ball touched no pin: each stays where it stood.
		Assert.Equal(headPin, GameObject.Find("Pins/Replay/pin01").transform.localPosition);

		// A tap ends the replay. The state is ThrowReactionEnd, the ball and camera return to
		// where the throw ended, and the real pins come back.
		Tap();
		EngineHost.Step();
		Assert.Equal(PlayerInfo.State.ThrowReactionEnd, Player.state);
		Assert.Equal(ballAtEnd, Ball.localPosition);
		Assert.Equal(cameraAtEnd, gameCamera.transform.localPosition);
		Assert.NotNull(GameObject.Find("Pins/pin01"));
		Assert.Null(GameObject.Find("Pins/Replay/pin01"));
		AssertNoErrors();
	}

	[Fact]
	public void ReplayEndsByItselfAfterFiveSeconds()
	{
		BuildMatch();
		PlayIntroAndStartTheThrow();
		Report(Player.ballObject, "OnTriggerEnter", "ReplayArea_collision");
		Report(Player.ballObject, "OnTriggerEnter", "Goal_collision");
		StepUntil(() => Player.state == PlayerInfo.State.Replay);
		// The replay still runs after 295 frames and has ended by 305.
		Steps(295);
		Assert.Equal(PlayerInfo.State.Replay, Player.state);
		Steps(10);
		Assert.NotEqual(PlayerInfo.State.Replay, Player.state);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void NoReplayWhenSwitchedOffOrWhenTheBallStopsShortOfTheGoal(bool replaySwitch, bool reachesGoal)
	{
		BuildMatch();
		GlobalScript.Instance.IsReplay = replaySwitch;
		PlayIntroAndStartTheThrow();
		Report(Player.ballObject, "OnTriggerEnter", "ReplayArea_collision");
		if(reachesGoal) {
			Report(Player.ballObject, "OnTriggerEnter", "Goal_collision");
		} else {
			// Stopping the ball takes the place of the goal contact.
			Player.ballObject.rigidbody.velocity = Vector3.zero;
		}
		StepUntil(() => Player.state != PlayerInfo.State.Throw);
		Assert.Equal(PlayerInfo.State.ThrowEnd, Player.state);
		Steps(40);
		Assert.NotEqual(PlayerInfo.State.Replay, Player.state);
		AssertNoErrors();
	}

	[Fact]
	public void StageIntroductionLoopsUntilATapThenTheCamerasFollowTheThrow()
	{
		BuildMatch(1);
		// The scene loaded on its own: no players wait under /Transfer Objects.
		Light light = Make<Light>("Directional light", game.transform.parent.gameObject);
		// Adding GameMatch starts the scene's flow by hand.
		game.transform.parent.gameObject.AddComponent<GameMatch>();
		GlobalScript.Instance.IsReplay = false;
		Steps(120);
		// Stage 1 sets the directional light's colour and plays StageIntroduction02.
		Assert.Equal(new Color(0.6627451f, 0.7764706f, 1f), light.color);
		Assert.True(gameCamera.animation.IsPlaying("StageIntroduction02"));
		// During the introduction, the UI camera and the menu button's collider are off.
		Assert.False(uiCamera.enabled);
		Assert.False(menuButton.collider.enabled);

		Tap();
		// After the tap, the introduction still counts until the fade ends.
		Assert.True(gameCamera.IsStageIntroduction());
		StepUntil(() => !gameCamera.IsStageIntroduction());
		Assert.True(gameCamera.animation.IsPlaying("ThrowWaitStartCamera"));
		Steps(2);
		Assert.True(uiCamera.enabled);
		Assert.True(menuButton.collider.enabled);
		Assert.True(pinsCamera.gameObject.activeSelf);
		// After the intro, the pins camera is shown in a view 0.45 high.
		Assert.Equal(0.45f, pinsCamera.rect.height, 4);

		StepUntil(() => Player.state == PlayerInfo.State.PlayerThrowAnimation);
		EngineHost.Step();
		Assert.True(gameCamera.animation.IsPlaying("ThrowingCamera"));
		float cameraZ = gameCamera.transform.localPosition.z;
		Player.playerObject.SendMessage("ThrowNow");
		Steps(120);
		Assert.False(gameCamera.animation.isPlaying);
		Assert.InRange(gameCamera.camera.fieldOfView, 78f, 80f);
		// After 120 frames of the throw, the camera animation has stopped, the field of view is
		// near 79 and the camera has moved more than 5 toward -z.
		Assert.True(gameCamera.transform.localPosition.z < cameraZ - 5f);

		Report(Player.ballObject, "OnTriggerEnter", "Goal_collision");
		foreach(PinScript pin in UnityEngine.Object.FindObjectsOfType(typeof(PinScript))) {
			// Turning each pin 90 degrees on x lays it down, which lets the throw reach
			// ThrowReaction.
			pin.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		}
		StepUntil(() => Player.state == PlayerInfo.State.ThrowReaction);
		EngineHost.Step();
		// The reaction camera plays, the pins camera is hidden and the game camera is back to full
		// height.
		Assert.True(gameCamera.animation.IsPlaying("ReactionCamera"));
		Assert.False(pinsCamera.gameObject.activeSelf);
		Assert.Equal(1f, gameCamera.camera.rect.height);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(480f, 320f, true)]
	[InlineData(20f, 20f, true)]
	[InlineData(800f, 600f, false)]
	public void ATapOnTheMatchUIOrThePinsWipeDoesNotEndTheIntroduction(float x, float y, bool stays)
	{
		BuildMatch();
		Steps(60);
		EngineHost.SetTouches(new Touch(TouchPhase.Began, new Vector2(x, y)));
		Tap();
		Steps(60);
		// The touches at (480, 320) and (20, 20) leave the introduction running, and the one at
		// (800, 600) ends it.
		Assert.Equal(stays, gameCamera.IsStageIntroduction());
		AssertNoErrors();
	}

	[Fact]
	public void SplitCameraOpensTheLowerViewAfterAShortDelay()
	{
		SplitCamera split = Make<SplitCamera>("Cameras");
		split.topCamera = Make<Camera>("Top Camera", split.gameObject);
		split.downCamera = Make<Camera>("Down Camera", split.gameObject);
		SasaFilmTRS top = split.topCamera.gameObject.AddComponent<SasaFilmTRS>();
		SasaFilmTRS down = split.downCamera.gameObject.AddComponent<SasaFilmTRS>();
		// One step before Play, then 7 frames of delay: the split stays 0, the lower camera is off
		// and the upper one keeps full height.
		EngineHost.Step();
		split.Play();
		Steps(7);
		Assert.Equal(0f, split.splitValue);
		Assert.False(split.downCamera.enabled);
		Assert.Equal(1f, split.topCamera.rect.height);
		Steps(38);
		// At split 0.62, the lower view is 0.62 high with postScale 1/0.62 (about 1.613) and
		// translate -0.38 (0.62 - 1). The upper view starts at y 0.62 with postScale 1/0.38 (about
		// 2.632).
		Assert.Equal(0.62f, split.splitValue, 4);
		Assert.Equal(0.62f, split.downCamera.rect.height, 4);
		Assert.Equal(1f / 0.62f, down.postScale.y, 4);
		Assert.Equal(-0.38f, down.translate.y, 4);
		Assert.Equal(0.62f, split.topCamera.rect.y, 4);
		Assert.Equal(1f / 0.38f, top.postScale.y, 3);
		Steps(30);
		// Thirty frames later the upper camera is off and the lower one fills the screen.
		Assert.False(split.topCamera.enabled);
		Assert.Equal(1f, split.downCamera.rect.height);
		AssertNoErrors();
	}

	[Fact]
	public void MenuStopsTimeAndResumesThenQuitsToHomeMenuAfterAsking()
	{
		BuildMatch();
		EndIntro();
		Click(menuButton);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		float time = Time.time;
		Steps(30);
		// With timeScale 0, Time.time does not move over 30 steps.
		Assert.Equal(time, Time.time);
		Click(Child(menu, "Resume Button"));
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// The back key opens the menu and stops time the same way the button does.
		BackKey();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Click(Child(menu, "Exit Button"));
		Assert.Equal(GlobalObjects.MessageType.ConfirmOKCancelMessage, global.CurrentMesage);
		Assert.Equal(ConstantValues.MessageBox.ExitMatch, Child(global.confirmMessage.transform, "Message Label").GetComponent<UILabel>().text);
		Click(Child(global.okCancelObject.transform, "OK Button"));
		// The OK press leaves the match only after a fade: nothing loads on the next step.
		// HomeMenu then loads, MatchMaker is gone, the global objects stay and gotoMenu is
		// Nothing.
		EngineHost.Step();
		Assert.Empty(loaded);
		StepUntil(() => loaded.Count > 0);
		Assert.Equal(new[] { "HomeMenu" }, loaded);
		Assert.Null(GameObject.Find("MatchMaker"));
		Assert.NotNull(SceneFlow.GetGlobalObjects());
		Assert.Equal(MatchInfo.GotoMenu.Nothing, GlobalScript.Instance.matchInfo.gotoMenu);
		AssertNoErrors();
	}

	[Fact]
	public void CancellingTheQuitKeepsTheMenuAndTimeStoppedUntilResume()
	{
		BuildMatch();
		EndIntro();
		Click(menuButton);
		// The menu is still up after this second click, as the asserts below show.
		Click(menuButton);
		Click(Child(menu, "Exit Button"));
		EngineHost.Step();
		// With the confirm box up, the back key closes only the box. The menu stays and time stays
		// stopped.
		BackKey();
		Assert.False(global.confirmMessage.activeSelf);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Click(Child(menu, "Resume Button"));
		Assert.Equal(1f, Time.timeScale);
		Steps(60);
		Assert.Empty(loaded);
		AssertNoErrors();
	}

	[Fact]
	public void TheMenuButtonIsIgnoredWhileTheScreenFades()
	{
		BuildMatch();
		// Two frames in, the screen is still fading, so the click neither opens the menu nor stops
		// time.
		Steps(2);
		Click(menuButton);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}
}
