// Stand-in for the Unity engine: Input, what the host set for the coming frame (touches, mouse
// position, buttons, axes, keys). "Down" means pressed now but not in the frame before.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		public Touch(TouchPhase phase, Vector2 position)
		{
			this.phase = phase;
			this.position = position;
		}

		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static readonly HashSet<string> lastButtons = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetButtonDown(string buttonName)
		{
			return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !lastKeys.Contains(key);
		}

		// After a frame: what was held is remembered, touches last one frame.
		internal static void EndFrame()
		{
			lastButtons.Clear();
			lastButtons.UnionWith(buttons);
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			touchList = new Touch[0];
		}

		internal static void Clear()
		{
			EndFrame();
			buttons.Clear();
			lastButtons.Clear();
			keys.Clear();
			lastKeys.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
