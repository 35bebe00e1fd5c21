/*
 * Wraps Unity's Social API for sign-in, leaderboard display, score reports and achievement
 * progress, keeping the signed-in state in the static logged flag. Calls made while signed out
 * either return early or, for the leaderboard, queue themselves on logAction and start sign-in,
 * and Initialize runs that queue once authentication succeeds. Accepted score reports are mirrored
 * into GeneralStats.sub_record, so RecheckScores resends record only when it is ahead of the last
 * accepted value.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GCenter
{
	public static string id
	{
		get
		{
			return Social.localUser.id;
		}
	}

	public static void Toggle()
	{
		// Signing out only clears the local flag; the Social API is not called.
		if (GCenter.logged)
		{
			GCenter.logged = false;
		}
		else
		{
			GCenter.Initialize();
		}
	}

	/// <summary>
	/// Signs in through Social; once signed in, runs and clears the actions waiting for it.
	/// </summary>
	public static void Initialize()
	{
		Social.localUser.Authenticate(delegate(bool success)
		{
			GCenter.logged = success;
			if (success && GCenter.logAction != null)
			{
				// The queue is copied and cleared before it runs, so an action that queues itself
				// again lands in a fresh delegate. After a failed sign-in the queue is kept for
				// the next success.
				Action action = GCenter.logAction;
				GCenter.logAction = null;
				action();
			}
		});
	}

	public static void ShowLeaderboard()
	{
		GCenter.ShowLeaderboard(GCenter.delayedCharacterLeaderborad);
	}

	public static void ShowLeaderboard(int _characer)
	{
		if (GCenter.logged)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			Options.connected.SetValue(true, false);
			GCenter.delayedCharacterLeaderborad = _characer;
			// The Action conversion picks the parameterless overload, which replays with the
			// stored value. Each signed-out call adds another entry, and all of them run after the
			// next successful sign-in.
			GCenter.logAction += GCenter.ShowLeaderboard;
			GCenter.Initialize();
		}
	}

	public static void RecheckScores()
	{
		if (!GCenter.logged)
		{
			return;
		}
		string[] leaderboardIds = new string[]
		{
			"LEADERBOARD_ID"
		};
		// With record 120 and sub_record 90, 120 is sent and sub_record becomes 120 on success.
		// Equal values send nothing.
		if (GeneralStats.sub_record.content < GeneralStats.record.content)
		{
			Social.ReportScore(GeneralStats.record.content, leaderboardIds[0], delegate(bool success)
			{
				if (success)
				{
					GeneralStats.sub_record.SetValue(GeneralStats.record.content, false);
				}
			});
		}
	}

	public static void ReportScore(int _points)
	{
		// Totals of 0 or 1 are never sent.
		if (!GCenter.logged || _points < 2)
		{
			return;
		}
		string[] leaderboardIds = new string[]
		{
			"LEADERBOARD_ID"
		};
		Social.ReportScore(_points, leaderboardIds[0], delegate(bool success)
		{
			if (success)
			{
				GeneralStats.sub_record.SetValue(_points, false);
			}
		});
	}

	public static void CalcPercents(int _specific = -1)
	{
		if (!GCenter.logged)
		{
			return;
		}
		if (GCenter.prePercents == null)
		{
			GCenter.prePercents = new float[8];
		}
		GCenter.SendAchievements(new float[8]);
	}

	private static void SendAchievements(float[] _progress)
	{
		string[] achievementIds = new string[0];
		for (int i = 0; i < _progress.Length; i++)
		{
			// The loop variable is copied so each callback writes its own slot rather than the
			// value i has after the loop.
			int achievement = i;
			float prog = _progress[achievement];
			if (prog > 0f && GCenter.prePercents[achievement] < 1f)
			{
				Social.ReportProgress(achievementIds[achievement], prog * 100f, delegate(bool success)
				{
					// Progress is stored whether or not the report succeeded. Once a slot reaches
					// 1 it is skipped from then on.
					GCenter.prePercents[achievement] = prog;
				});
			}
		}
	}

	public static void ShowAchievements()
	{
	}

	public static bool ready;

	public static bool logged;

	public static Action logAction;

	private static int delayedCharacterLeaderborad;

	private static float[] prePercents;
}
