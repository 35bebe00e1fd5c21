// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms (the sign-in and leaderboard service):
// not the engine; only the members the game's scripts call. One local player ("Player", id
// "local-player-1"): Authenticate signs in and calls back at once. While signed in, ReportScore keeps
// the best score per leaderboard and ReportProgress the highest percent per achievement, in memory, and
// both call back true; signed out they call back false. ShowLeaderboardUI prints the board
// ("Social: ...") through Host.Print, as the service's own screen would show it.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	sealed class StandInLocalUser : ILocalUser
	{
		internal const string playerId = "local-player-1", playerName = "Player";
		internal bool authenticated;

		// Empty until the player has signed in, as the service knows no one before.
		public string id => authenticated ? playerId : "";

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Host.Print("Social: signed in as " + playerName + " (" + playerId + ")");
			callback?.Invoke(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly StandInLocalUser player = new StandInLocalUser();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly Dictionary<string, double> progresses = new Dictionary<string, double>();

		public static ILocalUser localUser => player;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = player.authenticated && !string.IsNullOrEmpty(board);
			if (ok)
			{
				if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
				Host.Print("Social: score " + score + " reported to " + board);
			}
			callback?.Invoke(ok);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = player.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				if (!progresses.TryGetValue(achievementID, out double had) || progress > had) progresses[achievementID] = progress;
				Host.Print("Social: progress " + progress.ToString("0.##", CultureInfo.InvariantCulture) + "% reported to " + achievementID);
			}
			callback?.Invoke(ok);
		}

		public static void ShowLeaderboardUI()
		{
			if (!player.authenticated) { Host.Print("Social: leaderboard not shown (not signed in)"); return; }
			if (scores.Count == 0) { Host.Print("Social: leaderboard: no scores"); return; }
			var boards = new List<string>(scores.Keys);
			boards.Sort(StringComparer.Ordinal);
			foreach (string board in boards)
				Host.Print("Social: leaderboard " + board + ": 1. " + StandInLocalUser.playerName + " " + scores[board]);
		}
	}
}
