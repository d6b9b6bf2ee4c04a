// Stand-in for the Unity engine: Application (platform, scene loads through the host's scene
// loader, quit and web page requests that are only recorded) and Screen.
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

		// At once: the root objects not kept by DontDestroyOnLoad are destroyed, then the host's
		// scene loader builds the scene.
		public static void LoadLevel(string name)
		{
			foreach(GameObject go in GameObject.all.ToArray())
			{
				if(!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset)
				{
					go.DestroyNow();
				}
			}
			loadedLevelName = name;
			LoadLevelAdditive(name);
		}

		// The scene is built beside the objects already there.
		public static void LoadLevelAdditive(string name)
		{
			if(EngineHost.SceneLoader != null)
			{
				EngineHost.SceneLoader(name);
			}
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
	}
}
