// Stand-in for Unity's Application, Debug and Input: not the engine; only the members the game's scripts call.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1 }

	public static class Application
	{
		/// <summary>
		/// A fixed "1.0" here, where Unity returns the version set in the player settings.
		/// </summary>
		public static string version => "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability =>
			Host.internetReachable ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;

		// The env var UNITY_PERSISTENT_DATA_PATH moves the folder (tests use a fresh one).
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "standin-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath
		{
			get
			{
				string p = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}

		/// <summary>
		/// Only records and prints the URL, while Unity opens it in the device's browser or
		/// handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.openedUrls.Add(url);
			Host.Print("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Host.Print("Warning: " + (message?.ToString() ?? "Null"));
		public static void LogError(object message) => Host.Print("Error: " + (message?.ToString() ?? "Null"));
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		// Keys the host pressed for this frame (Host.PressKey): down and up within the frame.
		public static bool GetKeyDown(KeyCode key) => Host.keysThisFrame.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Host.keysThisFrame.Contains(key);
	}
}
