using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine, saved prefs in a file of the test's own, and small helpers
/// that build what a scene would hold.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "bowl-prefs-" + Guid.NewGuid().ToString("N") + ".json");
	/// <summary>Scene builders by scene name; the scene loader calls them and records each load.</summary>
	protected readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	protected readonly List<string> loaded = new List<string>();

	protected GameTest()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = prefsPath;
		EngineHost.SeedRandom(1);
		EngineHost.SceneLoader = LoadScene;
		scenes["GlobalObjects"] = () => BuildGlobalObjects();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsPath);
	}

	void LoadScene(string name)
	{
		loaded.Add(name);
		Action build;
		if(scenes.TryGetValue(name, out build)) {
			build();
		}
	}

	/// <summary>Steps frames at 1/60 s.</summary>
	protected static void Steps(int frames)
	{
		for(int i = 0; i < frames; i++) {
			EngineHost.Step();
		}
	}

	/// <summary>A tap: Fire1 down for one frame.</summary>
	protected static void Tap()
	{
		EngineHost.SetButton("Fire1", true);
		EngineHost.Step();
		EngineHost.SetButton("Fire1", false);
	}

	/// <summary>
	/// Frames of dt (the game's waits are seconds long) until done; tapping holds Fire1 down every
	/// other frame, to cut reactions short.
	/// </summary>
	protected static void StepUntil(Func<bool> done, float dt = 0.1f, bool tapping = false)
	{
		for(int i = 0; !done(); i++) {
			Assert.True(i < 3000, "timed out " + string.Join("\n", EngineHost.Errors));
			EngineHost.SetButton("Fire1", tapping && i % 2 == 0);
			EngineHost.Step(dt);
		}
		EngineHost.SetButton("Fire1", false);
	}

	/// <summary>A game restart: the engine forgets everything but the saved prefs file.</summary>
	protected void Restart()
	{
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = prefsPath;
		EngineHost.SceneLoader = LoadScene;
	}

	protected static GameObject Make(string name, GameObject parent = null, string tag = null)
	{
		GameObject obj = new GameObject(name);
		if(parent != null) {
			obj.transform.parent = parent.transform;
		}
		if(tag != null) {
			obj.tag = tag;
		}
		return obj;
	}

	protected static T Make<T>(string name, GameObject parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	protected static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = EngineHost.NewPrefab(name);
		foreach(Type type in components) {
			prefab.AddComponent(type);
		}
		return prefab;
	}

	/// <summary>A button as NGUI holds it: ButtonSuport hands its clicks to the UI Root above.</summary>
	protected static GameObject Button(string name, GameObject parent)
	{
		return Make<ButtonSuport>(name, parent).gameObject;
	}

	/// <summary>A press on a button, as NGUI reports it.</summary>
	protected static void Click(GameObject button)
	{
		button.SendMessage("OnClick");
	}

	protected static void AssertNoErrors()
	{
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// The GlobalObjects scene: the message box (message label, OK/Cancel and OK-only buttons), the
	/// star reward panel and the effect UI with its fade sprite and now-loading label.
	/// </summary>
	protected static GlobalObjects BuildGlobalObjects()
	{
		GameObject root = Make("GlobalObjects", null, "Scene Root");
		GlobalObjects global = root.AddComponent<GlobalObjects>();

		global.confirmMessage = Make("Confirm Message", root);
		Make<UILabel>("Message Label", global.confirmMessage);
		global.okCancelObject = Make("OK Cancel", global.confirmMessage);
		Button("OK Button", global.okCancelObject);
		Button("Cancel Button", global.okCancelObject);
		global.okOnlyObject = Make("OK Only", global.confirmMessage);
		Button("OK Button", global.okOnlyObject);
		global.confirmMessage.SetActive(false);

		global.starRewardUI = Make("Star Reward Panel", root);
		GameObject offset = Make("Offset", global.starRewardUI);
		Make<UILabel>("Star Reward Label", offset);
		global.starRewardUI.SetActive(false);

		EffectUI effectUI = Make<EffectUI>("Effect UI Root (2D)", root);
		global.effectUIObject = effectUI.gameObject;
		effectUI.fadeSprite = Make<UISprite>("Fade Sprite", effectUI.gameObject);
		effectUI.nowloadingLabel = Make<UILabel>("Now Loading Label", effectUI.gameObject);
		effectUI.nowloadingLabel.enabled = false;
		return global;
	}

	/// <summary>
	/// The GameMatch scene as the match scripts look it up: the Players and Stage parents, the lane's
	/// replay area, gutter and goal, the pins down the lane with their prefabs, the game camera, the
	/// gauge panel, and the MatchMaker's GameScript with the guide and the player and ball prefabs.
	/// The stage introduction loops until a tap; the throw-wait camera clip then ends it.
	/// </summary>
	protected static GameScript BuildMatchScene(int stageIndex = 0)
	{
		GameObject root = Make("GameMatch", null, "Scene Root");
		Make("Players", root);
		Make("Stage", root);
		foreach(string area in new[] { "ReplayArea_collision", "Garter_collision", "Goal_collision" }) {
			Make<BoxCollider>(area, root);
		}
		GameObject pins = Make("Pins", root);
		pins.transform.localPosition = new Vector3(0f, 0f, -18f);
		Make("Replay", pins);
		PinsScript pinsScript = pins.AddComponent<PinsScript>();
		pinsScript.pinPrefab = Prefab("pin", typeof(PinScript), typeof(Rigidbody), typeof(AudioSource), typeof(BoxCollider));
		Make<Rigidbody>("head", pinsScript.pinPrefab).transform.localPosition = new Vector3(0f, 0.32f, 0f);
		pinsScript.replayPinPrefab = Prefab("replay pin");

		GameObject camera = Make("Game Camera", Make("Camera Pivot", root));
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>();
		camera.AddComponent<GameCameraScript>();
		Make("Panel", Make("Anchor", Make("Camera", Make("Gauge UI Root (3D)", root))));
		EngineHost.SetClipLength("StageIntroduction0" + (stageIndex + 1), float.PositiveInfinity);
		EngineHost.SetClipLength("ThrowWaitStartCamera", 1f);

		GameScript game = Make<GameScript>("MatchMaker", root);
		game.pinsObject = pins;
		game.guideObject = Make("Guide", root);
		game.playerPrefab = Prefab("Player", typeof(PlayerScript), typeof(Animation), typeof(AudioSource));
		Make("Skl_R_hand", Make("Skl_waist", Make("Skl_root", game.playerPrefab)));
		game.ballPrefab = Prefab("ball", typeof(BallScript), typeof(Rigidbody), typeof(AudioSource), typeof(SphereCollider));
		return game;
	}
}
