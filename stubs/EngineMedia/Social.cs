// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms (the sign-in and leaderboard service):
// not the engine; only the members the game's scripts call. One local player (Host.socialPlayerId /
// socialPlayerName): Authenticate signs in when Host.socialSignInSucceeds (else it answers false) and
// calls back at once. While signed in, ReportScore keeps the best score per leaderboard in
// Host.socialScores and ReportProgress the highest percent per achievement in Host.socialProgress, and
// both call back true; signed out they call back false. ShowLeaderboardUI / ShowAchievementsUI print
// the board ("Social: ...") through Host.Print, as the service's own screen would show it.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		bool authenticated { get; }
	}

	sealed class StandInLocalUser : ILocalUser
	{
		bool signedIn;

		public bool authenticated => signedIn;
		// Empty until the player has signed in, as the service knows no one before.
		public string id => signedIn ? Host.socialPlayerId : "";
		public string userName => signedIn ? Host.socialPlayerName : "";

		public void Authenticate(Action<bool> callback) => Authenticate((ok, message) => callback?.Invoke(ok));

		public void Authenticate(Action<bool, string> callback)
		{
			signedIn = Host.socialSignInSucceeds;
			Host.Print(signedIn ? "Social: signed in as " + Host.socialPlayerName + " (" + Host.socialPlayerId + ")" : "Social: sign-in failed");
			callback?.Invoke(signedIn, signedIn ? null : "Authentication failed");
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly StandInLocalUser player = new StandInLocalUser();

		public static ILocalUser localUser => player;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = player.authenticated && !string.IsNullOrEmpty(board);
			if (ok)
			{
				if (!Host.socialScores.TryGetValue(board, out long best) || score > best) Host.socialScores[board] = score;
				Host.Print("Social: score " + score + " reported to " + board);
			}
			callback?.Invoke(ok);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = player.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				if (!Host.socialProgress.TryGetValue(achievementID, out double had) || progress > had) Host.socialProgress[achievementID] = progress;
				Host.Print("Social: progress " + progress.ToString("0.##", CultureInfo.InvariantCulture) + "% reported to " + achievementID);
			}
			callback?.Invoke(ok);
		}

		public static void ShowLeaderboardUI()
		{
			if (!player.authenticated) { Host.Print("Social: leaderboard not shown (not signed in)"); return; }
			if (Host.socialScores.Count == 0) { Host.Print("Social: leaderboard: no scores"); return; }
			var boards = new List<string>(Host.socialScores.Keys);
			boards.Sort(StringComparer.Ordinal);
			foreach (string board in boards)
				Host.Print("Social: leaderboard " + board + ": 1. " + player.userName + " " + Host.socialScores[board]);
		}

		public static void ShowAchievementsUI()
		{
			if (!player.authenticated) { Host.Print("Social: achievements not shown (not signed in)"); return; }
			if (Host.socialProgress.Count == 0) { Host.Print("Social: achievements: none"); return; }
			var ids = new List<string>(Host.socialProgress.Keys);
			ids.Sort(StringComparer.Ordinal);
			foreach (string a in ids)
				Host.Print("Social: achievement " + a + ": " + Host.socialProgress[a].ToString("0.##", CultureInfo.InvariantCulture) + "%");
		}
	}
}
