// Stand-in for the Unity engine: Time, the clock of the frames that EngineHost.Step runs.
namespace UnityEngine
{
	public static class Time
	{
		// This frame's step times timeScale, at most maximumDeltaTime; fixedDeltaTime in FixedUpdate.
		public static float deltaTime { get; internal set; }
		// Scaled seconds since the start, and the time of the last fixed step.
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float timeScale { get; set; } = 1f;
	}
}
