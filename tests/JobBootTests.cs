/*
 * Tests for the title screen, message boxes, screen fades, the now-loading label and a few small
 * UI scripts. Each test builds its scene objects with the GameTest helpers, then drives the static
 * EngineHost frame by frame (1/60 s per Step) and asserts on the state that results. The base
 * constructor resets the engine before every test. The base class also records each scene load in
 * loaded and runs any builder registered in scenes, so a test can capture state at the moment a
 * scene is entered.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JobBootTests : GameTest
{
	/// <summary>What a message box's caller is handed back.</summary>
	class Caller : MonoBehaviour
	{
		public List<string> answers = new List<string>();

		/// <summary>
		/// The tests expect the message box to report each press here with the pressed button's
		/// name; the list keeps the answers in order, so a test can check that exactly one came
		/// back.
		/// </summary>
		void OnButtonClicked(string buttonName)
		{
			answers.Add(buttonName);
		}
	}

	/// <summary>
	/// The Title scene as Title looks it up: a UI root below it with the 2D camera, the blinking
	/// touch label, the main camera, and the ad area (a collider in front of the 2D camera, at the
	/// bottom of the screen).
	/// </summary>
	Title BuildTitle()
	{
		Title title = Make<Title>("Title");
		GameObject uiRoot = Make<UIRoot>("UI Root (2D)", title.gameObject).gameObject;
		Make<Camera>("Camera", uiRoot);
		title.touchLabel = Make<UILabel>("Touch Label", uiRoot);
		TweenColor blink = title.touchLabel.gameObject.AddComponent<TweenColor>();
		blink.style = UITweener.Style.PingPong;
		blink.to = new Color(1, 1, 1, 0);
		// The tag lets Camera.main find this camera, which the back-key test reads later.
		Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
		BoxCollider adArea = Make<BoxCollider>("AdArea");
		// The ad area is 10 wide and 1 tall, centred 2.7 below the camera's axis and 5 in front of
		// it.
		adArea.transform.position = new Vector3(0, -2.7f, 5);
		adArea.size = new Vector3(10, 1, 1);
		return title;
	}

	/// <summary>
	/// This overload puts one touch in the Began phase at pixel (x, y) and runs a single frame.
	/// </summary>
	static void Tap(float x, float y)
	{
		EngineHost.SetTouches(new Touch(TouchPhase.Began, new Vector2(x, y)));
		EngineHost.Step();
	}

	/// <summary>
	/// 0 means the fade is clear and 1 means fully black, as the fade tests assert.
	/// </summary>
	static float FadeAlpha(GlobalObjects global)
	{
		return global.GetEffectUI().fadeSprite.color.a;
	}

	[Fact]
	public void TitleTapFadesOutAndGoesHomeOnceTheFadeIsBlack()
	{
		float alphaAtHome = -1;
		bool fadeDoneAtHome = false;
		// This runs when HomeMenu loads, so it records the fade exactly as it was at the switch.
		// The test asserts the fade was fully black and finished by then.
		scenes["HomeMenu"] = () => {
			alphaAtHome = FadeAlpha(SceneFlow.GetGlobalObjects());
			fadeDoneAtHome = SceneFlow.GetGlobalObjects().IsFadeFinish();
		};
		Title title = BuildTitle();
		Steps(30);
		// GlobalObjects is never built in this test; the base class has its builder registered
		// with the scene loader.
		GlobalObjects global = SceneFlow.GetGlobalObjects();
		Assert.True(global.IsFadeFinish());

		Tap(480, 320);
		// The tap frame plus these 29 frames make 0.5 s.
		Steps(29);
		Assert.Equal(0.75f, title.touchLabel.color.a, 0.02f);
		Assert.False(global.IsFadeFinish());
		// After 120 frames (2 s) HomeMenu has not loaded yet; 20 more frames (about 2.33 s) must
		// bring it.
		Steps(90);
		Assert.DoesNotContain("HomeMenu", loaded);
		Steps(20);

		Assert.Equal("HomeMenu", loaded[loaded.Count - 1]);
		Assert.Equal(1f, alphaAtHome);
		Assert.True(fadeDoneAtHome);
		Assert.NotNull(SceneFlow.GetGlobalObjects());
		AssertNoErrors();
	}

	[Fact]
	public void TitleTapOnTheAdAreaDoesNotStart()
	{
		BuildTitle();
		Steps(30);

		// Pixel y 20 is near the bottom of the screen, over the ad area, so this tap must not
		// start the game.
		Tap(480, 20);
		Steps(200);

		Assert.DoesNotContain("HomeMenu", loaded);
		Assert.True(SceneFlow.GetGlobalObjects().IsFadeFinish());
		Assert.Equal(0f, FadeAlpha(SceneFlow.GetGlobalObjects()));
		AssertNoErrors();
	}

	[Fact]
	public void TitleBackKeyOnAndroidAsksAndOkQuits()
	{
		EngineHost.Platform = RuntimePlatform.Android;
		Title title = BuildTitle();
		Steps(30);
		GlobalObjects global = SceneFlow.GetGlobalObjects();

		// Escape is held for three frames and then released before the box is checked.
		EngineHost.SetKey(KeyCode.Escape, true);
		Steps(3);
		EngineHost.SetKey(KeyCode.Escape, false);
		Steps(1);
		Assert.Equal(GlobalObjects.MessageType.ConfirmOKCancelMessage, global.CurrentMesage);
		Assert.True(global.okCancelObject.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(title.transform.FindChild("UI Root (2D)").gameObject.activeSelf);

		Click(global.okCancelObject.transform.FindChild("OK Button").gameObject);
		// Quit is expected only on the tenth frame after OK. By the ninth, the main camera's
		// culling mask is already 0 and time runs again.
		Steps(9);
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal(0, Camera.main.cullingMask);
		Assert.Equal(1f, Time.timeScale);
		Steps(1);
		Assert.True(EngineHost.QuitRequested);
		AssertNoErrors();
	}

	[Fact]
	public void MessageBoxStopsTimeAndSoundAndHandsCancelBack()
	{
		GlobalObjects global = BuildGlobalObjects();
		AudioSource music = Make<AudioSource>("Music");
		AudioSource idle = Make<AudioSource>("Idle");
		Caller caller = Make<Caller>("Caller");
		music.Play();
		Steps(10);

		global.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKCancelMessage, "m", true, caller.gameObject);
		Steps(5);
		Assert.True(global.okCancelObject.activeInHierarchy);
		Assert.False(global.okOnlyObject.activeInHierarchy);
		Assert.Equal("m", global.confirmMessage.transform.FindChild("Message Label").GetComponent<UILabel>().text);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(music.isPlaying);

		Click(global.okCancelObject.transform.FindChild("Cancel Button").gameObject);

		Assert.Equal(new[] { "Cancel Button" }, caller.answers);
		Assert.False(global.confirmMessage.activeInHierarchy);
		Assert.Equal(GlobalObjects.MessageType.Nothing, global.CurrentMesage);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(music.isPlaying);
		// This source was never playing, so it must stay stopped: resuming only restarts what the
		// box paused.
		Assert.False(idle.isPlaying);

		// During a pause a box leaves time and sound to the pause.
		global.StopTime();
		global.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "p", true, caller.gameObject);
		Click(global.okOnlyObject.transform.FindChild("OK Button").gameObject);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(music.isPlaying);
		global.ResumeTime();
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}

	[Fact]
	public void SecondMessageBoxWhileOneIsOpenIsDropped()
	{
		GlobalObjects global = BuildGlobalObjects();
		Caller first = Make<Caller>("First");
		Caller second = Make<Caller>("Second");
		Steps(1);

		global.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKCancelMessage, "a", true, first.gameObject);
		// This call comes while the first box is open, and it must be ignored. Only the first
		// caller gets an answer.
		global.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "b", true, second.gameObject);
		Assert.True(global.okCancelObject.activeInHierarchy);
		Click(global.okCancelObject.transform.FindChild("OK Button").gameObject);

		Assert.Equal(new[] { "OK Button" }, first.answers);
		Assert.Empty(second.answers);
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(GlobalObjects.MessageType.ConfirmOKMessage, RuntimePlatform.Android, "OK Button")]
	[InlineData(GlobalObjects.MessageType.ConfirmOKCancelMessage, RuntimePlatform.Android, "Cancel Button")]
	[InlineData(GlobalObjects.MessageType.ConfirmMessage, RuntimePlatform.Android, null)]
	[InlineData(GlobalObjects.MessageType.ConfirmOKCancelMessage, RuntimePlatform.WindowsEditor, null)]
	public void BackKeyAnswersTheMessageBox(GlobalObjects.MessageType type, RuntimePlatform platform, string answer)
	{
		EngineHost.Platform = platform;
		GlobalObjects global = BuildGlobalObjects();
		Caller caller = Make<Caller>("Caller");
		Steps(1);
		// Time stays at 1 in all four cases, whether or not the back key closes the box.
		global.ShowMessageBox(type, "m", false, caller.gameObject);
		Steps(1);

		EngineHost.SetKey(KeyCode.Escape, true);
		Steps(1);

		// On Android, the back key answers an OK-only box with OK and an OK/Cancel box with
		// Cancel; a ConfirmMessage box gets no answer. On WindowsEditor no box is answered.
		// Wherever there is no answer, the box stays open.
		Assert.Equal(answer == null ? new string[0] : new[] { answer }, caller.answers);
		Assert.Equal(answer == null, global.confirmMessage.activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);
		AssertNoErrors();
	}

	[Fact]
	public void FadeOpensOnStartThenClosesAfterItsWaitAndClears()
	{
		GlobalObjects global = BuildGlobalObjects();
		Steps(20);
		EffectUI effectUI = global.GetEffectUI();
		// The opening fade finishes between frame 20 and frame 26, about 0.33 to 0.43 s.
		Assert.False(global.IsFadeFinish());
		Steps(6);
		Assert.True(global.IsFadeFinish());
		Assert.False(effectUI.fadeSprite.gameObject.activeInHierarchy);

		global.StartFade(false, 0.5f);
		// With a 0.5 s wait, the sprite is shown but still clear at 29 frames (0.48 s). It is
		// partway at 41 frames and black at 61 frames (about 1.02 s).
		Steps(29);
		Assert.True(effectUI.fadeSprite.gameObject.activeInHierarchy);
		Assert.Equal(0f, FadeAlpha(global));
		Steps(12);
		Assert.InRange(FadeAlpha(global), 0.1f, 0.9f);
		Assert.False(global.IsFadeFinish());
		Steps(20);
		Assert.Equal(1f, FadeAlpha(global));
		Assert.True(global.IsFadeFinish());

		// Clearing takes effect at once, without a frame step.
		global.ClearFade();
		Assert.Equal(0f, FadeAlpha(global));
		Assert.False(effectUI.fadeSprite.gameObject.activeInHierarchy);
		Assert.True(global.IsFadeFinish());
		AssertNoErrors();
	}

	[Fact]
	public void ForceBlackHoldsBlackThroughTheOpeningWait()
	{
		GlobalObjects global = BuildGlobalObjects();
		Steps(30);

		global.StartFade(true, 0.4f);
		global.ForceBlack();
		// After 23 frames (0.38 s, inside the 0.4 s wait) the forced black still holds. By 53
		// frames the opening has finished.
		Steps(23);
		Assert.Equal(1f, FadeAlpha(global));
		Assert.False(global.IsFadeFinish());
		Steps(30);
		Assert.Equal(0f, FadeAlpha(global));
		Assert.True(global.IsFadeFinish());
		AssertNoErrors();
	}

	[Fact]
	public void NowLoadingShowsOnBlackAndHoldsTheFinishThenHidesOnOpening()
	{
		GlobalObjects global = BuildGlobalObjects();
		Steps(30);
		UILabel label = global.GetEffectUI().nowloadingLabel;

		global.StartFade(false, 0f);
		global.SetNowLoading(true);
		// At 12 frames the label is enabled but still transparent. At 26 frames it is opaque, yet
		// the fade counts as unfinished until some frame before 36.
		Steps(12);
		Assert.True(label.enabled);
		Assert.Equal(0f, label.color.a);
		Steps(14);
		Assert.Equal(1f, label.color.a);
		Assert.False(global.IsFadeFinish());
		Steps(10);
		Assert.True(global.IsFadeFinish());

		global.StartFade(true, 0f);
		Steps(30);
		Assert.False(label.enabled);
		Assert.True(global.IsFadeFinish());
		AssertNoErrors();
	}

	[Theory]
	[InlineData(1234, 5678, "1,234", "5,678")]
	[InlineData(10000000, 100000000, "9,999,999", "99,999,999")]
	public void NameUIShowsTicketsAndCoinsUpToTheirCaps(int ticket, int coin, string shownTicket, string shownCoin)
	{
		NameUI nameUI = Make<NameUI>("Name UI");
		nameUI.nameLabel = Make<UILabel>("Name Label", nameUI.gameObject);
		nameUI.pointLabel = Make<UILabel>("Point Label", nameUI.gameObject);
		Steps(1);
		// Before any values are set, the name label already shows 0. Despite its name, this label
		// shows the tickets.
		Assert.Equal("0", nameUI.nameLabel.text);

		GlobalScript.Instance.personalInfo.ticket = ticket;
		GlobalScript.Instance.personalInfo.coin = coin;
		Steps(1);

		Assert.Equal(shownTicket, nameUI.nameLabel.text);
		Assert.Equal(shownCoin, nameUI.pointLabel.text);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(1920, 1080, true, 1.6875f, 1.6875f, 1.6875f)]
	[InlineData(960, 1280, true, 1f, 1f, 1f)]
	[InlineData(1920, 1080, false, 2f, 1.6875f, 1f)]
	public void ScreenScalerFitsTheBaseToTheScreen(int width, int height, bool aspectFit, float x, float y, float z)
	{
		EngineHost.SetScreenSize(width, height);
		ScreenScaler scaler = Make<ScreenScaler>("Scaler");
		scaler.aspectFit = aspectFit;
		scaler.baseObject = Make("Base");
		scaler.baseObject.transform.localScale = new Vector3(960, 640, 1);

		Steps(1);

		Assert.Equal(new Vector3(x, y, z), scaler.transform.localScale);
		AssertNoErrors();
	}

	[Fact]
	public void AnimationLatchHoldsThePoseForFourFrames()
	{
		AnimationLatch latch = Make<AnimationLatch>("Arm");
		Steps(1);
		Vector3 held = new Vector3(1, 2, 3);
		latch.transform.localPosition = held;
		latch.transform.localRotation = Quaternion.Euler(0, 30, 0);

		latch.gameObject.SendMessage("AnimationLatchStart");
		Vector3 animated = new Vector3(5, 0, 0);
		// Each frame sets an animated pose before stepping. For frames 1 to 4 the latch must put
		// back the pose held at AnimationLatchStart; from frame 5 the animated pose stays and the
		// latch is disabled.
		for(int frame = 1; frame <= 5; frame++) {
			latch.transform.localPosition = animated;
			latch.transform.localRotation = Quaternion.identity;
			EngineHost.Step();
			Assert.Equal(frame <= 4 ? held : animated, latch.transform.localPosition);
			Assert.Equal(frame <= 4 ? Quaternion.Euler(0, 30, 0) : Quaternion.identity, latch.transform.localRotation);
		}
		Assert.False(latch.enabled);
		AssertNoErrors();
	}
}
