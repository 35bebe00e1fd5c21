// Stand-in for Unity's Time and Screen: not the engine; only the members the game's scripts call.
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;
		static double levelLoadTime;

		// Kept in double so that waits of whole frames end on the frame they should.
		internal static double timeD, unscaledTimeD;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)timeD;
		public static float timeSinceLevelLoad => (float)(timeD - levelLoadTime);
		internal static int frameCount { get; private set; }
		public static float timeScale { get => _timeScale; set => _timeScale = value < 0 ? 0 : value; }

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame;
			deltaTime = frame * _timeScale;
			unscaledTimeD += frame;
			timeD += (double)frame * _timeScale;
		}
		// Has scaled time reached t (a small margin for rounding)?
		internal static bool Reached(double t) => timeD >= t - 1e-6;
		internal static void LevelLoaded() { levelLoadTime = timeD; }
	}

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

	public static class Screen
	{
		public static int width => Host.screenWidth;
		public static int height => Host.screenHeight;
		public static Rect safeArea => new Rect(0, 0, Host.screenWidth, Host.screenHeight);
		public static ScreenOrientation orientation => ScreenOrientation.Portrait;
	}
}
