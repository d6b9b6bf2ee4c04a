// Stand-in for the Unity engine: Mathf (float maths) and Random (one seeded generator).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// 1 for zero and positive numbers, -1 for negative ones.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();

		// min inclusive, max exclusive.
		public static int Range(int min, int max) { return generator.Next(min, max); }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// 0..1, both ends inclusive.
		public static float value { get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); } }
	}

	public static partial class EngineHost
	{
		// Makes Random repeat the same numbers from here on.
		public static void SeedRandom(int seed)
		{
			Random.generator = new System.Random(seed);
		}
	}
}
