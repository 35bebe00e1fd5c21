// The stand-in's own host API for the media part (not Unity): what sound, data, web, Android and
// sign-in stand-ins keep, and the settings a host or a test may change.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
	public static partial class Host
	{
		// Sound: every AudioSource.Play / PlayOneShot, as "play|oneshot <clip> vol=.. pitch=.. loop=..".
		public static List<string> soundsPlayed = new List<string>();

		// Resources.Load reads from here: the Resources folder the game library's build copies beside
		// the running program.
		public static string resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// WWW: every URL asked for, and how long a request may take before it ends with an error.
		public static List<string> wwwRequests = new List<string>();
		public static float wwwTimeoutSeconds = 3f;

		// Android: every call the game made on the Java side ("class.member(args)"); the ones the
		// stand-in has no answer for are also printed as "Android: ...".
		public static List<string> androidCalls = new List<string>();
		// The phone's android_id: 16 hex digits drawn once per run unless the host sets it.
		public static string androidId;

		// Sign-in: whether the local player's sign-in succeeds, and who signs in.
		public static bool socialSignInSucceeds = true;
		public static string socialPlayerId = "local-player-1";
		public static string socialPlayerName = "Player";
		// Best score per leaderboard id and progress (percent) per achievement id of the local player.
		public static Dictionary<string, long> socialScores = new Dictionary<string, long>();
		public static Dictionary<string, double> socialProgress = new Dictionary<string, double>();
	}
}
