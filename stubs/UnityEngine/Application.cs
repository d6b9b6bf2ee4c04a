// Stand-in for the Unity engine: Application (platform, scene loads at the end of the frame through
// the host's scene loader, quit and web page requests that are only recorded) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor,
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;
		// The scene that LoadLevel loaded last.
		public static string loadedLevelName { get; internal set; } = "";

		internal static bool quitRequested;
		internal static string openedUrl;

		public static void Quit()
		{
			quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			openedUrl = url;
		}

		// Scenes asked for, loaded at the end of the frame (additive: beside the objects there).
		static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();

		public static void LoadLevel(string name)
		{
			pendingLoads.Add(new KeyValuePair<string, bool>(name, false));
		}

		public static void LoadLevelAdditive(string name)
		{
			pendingLoads.Add(new KeyValuePair<string, bool>(name, true));
		}

		// At the end of the frame, after its destroys, in the order asked: LoadLevel destroys the root
		// objects not kept by DontDestroyOnLoad; then the host's scene loader builds the scene.
		internal static void LoadPending()
		{
			while(pendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if(!load.Value)
				{
					foreach(GameObject go in GameObject.all.ToArray())
					{
						if(!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset)
						{
							go.DestroyNow();
						}
					}
					loadedLevelName = load.Key;
				}
				if(EngineHost.SceneLoader != null)
				{
					EngineHost.SceneLoader(load.Key);
				}
			}
		}

		internal static void Clear()
		{
			pendingLoads.Clear();
			loadedLevelName = "";
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
	}
}
