// Stand-in for the Unity engine: EngineHost, the one class for hosts (the example and the tests),
// not for the game. It runs frames, loads scenes through the host's loader, takes input and
// resources, and resets everything between tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static float fixedLeft;

		// Builds the named scene's objects when a load from Application.LoadLevel or LoadLevelAdditive
		// takes effect, at the end of the frame.
		public static Action<string> SceneLoader;

		static string prefsPath = DefaultPlayerPrefsPath;

		static string DefaultPlayerPrefsPath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"); } }

		// The file PlayerPrefs.Save writes and prefs are read from ("PlayerPrefs.json" beside the
		// program until set; Reset sets it back). Setting it forgets the prefs in memory.
		public static string PlayerPrefsPath
		{
			get { return prefsPath; }
			set
			{
				prefsPath = value;
				PlayerPrefs.Drop();
			}
		}

		// Exceptions thrown by the scripts' message methods (written to the console too).
		public static readonly List<Exception> Errors = new List<Exception>();

		public static RuntimePlatform Platform
		{
			get { return Application.platform; }
			set { Application.platform = value; }
		}

		// Whether Application.Quit was called, and the last page Application.OpenURL asked for.
		public static bool QuitRequested { get { return Application.quitRequested; } }
		public static string OpenedUrl { get { return Application.openedUrl; } }

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// The touches of the coming frame only; the mouse position follows the first one.
		public static void SetTouches(params Touch[] touches)
		{
			Input.touchList = (Touch[])touches.Clone();
			if(touches.Length > 0)
			{
				Input.mousePosition = touches[0].position;
			}
		}

		// Buttons ("Fire1"), keys and axes ("Horizontal") stay as set until set again.
		public static void SetButton(string buttonName, bool pressed)
		{
			if(pressed)
			{
				Input.buttons.Add(buttonName);
			}
			else
			{
				Input.buttons.Remove(buttonName);
			}
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if(pressed)
			{
				Input.keys.Add(key);
			}
			else
			{
				Input.keys.Remove(key);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.axes[axisName] = value;
		}

		// Resources.Load(path) gives this object. A GameObject becomes an asset (a prefab): not
		// in the scene, while Instantiate of it gives a live copy. Build its components after
		// registering it, so that they get no Awake.
		public static void RegisterResource(string path, Object obj)
		{
			if(obj is GameObject)
			{
				((GameObject)obj).isAsset = true;
			}
			Resources.registered[path] = obj;
		}

		// A prefab that a scene field refers to: a GameObject outside the scene (see RegisterResource).
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		// One frame: Start for behaviours not yet started, FixedUpdate and the rigid bodies on each
		// fixed step that fits, animations, Update, LateUpdate, then the pending destroys and loads.
		public static void Step(float dt = 1f / 60f)
		{
			float delta = Math.Min(dt * Time.timeScale, Time.maximumDeltaTime);
			Time.deltaTime = delta;
			Time.time += delta;
			StartAll();
			fixedLeft += delta;
			while(fixedLeft >= Time.fixedDeltaTime)
			{
				fixedLeft -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Rigidbody.FixedStepAll(Time.fixedDeltaTime);
			}
			Time.deltaTime = delta;
			Animation.StepAll(delta);
			CallAll("Update");
			CallAll("LateUpdate");
			while(Object.pendingDestroys.Count > 0)
			{
				Object[] list = Object.pendingDestroys.ToArray();
				Object.pendingDestroys.Clear();
				foreach(Object obj in list)
				{
					obj.DestroyNow();
				}
			}
			Application.LoadPending();
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		// Until none is left: also those that the Start calls create.
		static void StartAll()
		{
			bool any = true;
			while(any)
			{
				any = false;
				foreach(MonoBehaviour b in MonoBehaviour.all.ToArray())
				{
					if(!b.started && Runs(b))
					{
						b.started = true;
						any = true;
						Messages.Call(b, "Start", null);
					}
				}
			}
		}

		static void CallAll(string method)
		{
			foreach(MonoBehaviour b in MonoBehaviour.all.ToArray())
			{
				if(b.started && Runs(b))
				{
					Messages.Call(b, method, null);
				}
			}
		}

		// Everything goes (without messages): objects, resources, input, time, the scene loader,
		// the prefs in memory (not the file), the platform, the screen and what was recorded.
		public static void Reset()
		{
			foreach(GameObject go in GameObject.all.ToArray())
			{
				go.Remove();
			}
			Object.pendingDestroys.Clear();
			Resources.registered.Clear();
			Input.Clear();
			Time.deltaTime = 0f;
			Time.time = 0f;
			Time.fixedTime = 0f;
			Time.fixedDeltaTime = 0.02f;
			Time.maximumDeltaTime = 1f / 3f;
			Time.timeScale = 1f;
			fixedLeft = 0f;
			SceneLoader = null;
			PlayerPrefsPath = DefaultPlayerPrefsPath;
			PlayerPrefs.Drop();
			Errors.Clear();
			Application.platform = RuntimePlatform.WindowsEditor;
			Application.targetFrameRate = -1;
			Application.Clear();
			Application.quitRequested = false;
			Application.openedUrl = null;
			SetScreenSize(960, 640);
			Animation.clipLengths.Clear();
		}
	}
}
