// Stand-in for Unity's Mathf and Random: not the engine; only the members the game's scripts call.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Sign(float f) => f >= 0 ? 1f : -1f;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
		static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// InitState reseeds System.Random, so one seed gives a different sequence here than in
		/// Unity, whose generator is not System.Random.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// Both ends included, as Unity's float Range.
		public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0);
		// Max excluded (unless equal to min), as Unity's int Range.
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? max + 1 + rng.Next(0, min - max) : min;
	}
}
