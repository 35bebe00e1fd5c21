/*
 * Checks the store, options, sharing, the leaderboard and the quest-reset notification. All but
 * the last test feed GameRun text commands, split the output on "> screen" markers and inspect
 * each dump. Some reuse one prefs folder across runs and read or edit its playerprefs.txt between
 * them. The last test drives ResetNotification and NotificationsManager directly on freshly keyed
 * prefs and restores the static ones afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Belnoren;
using Xunit;
using static TestSetup;
using MT = Pref.MergeType;

/// <summary>Store, options, share, leaderboard and notifications.</summary>
public class StoreAndServicesTests
{
	// A first start puts the player in a round: pause and quit it to reach the menu at once.
	const string Menu = "wait 8\n" + GameRun.LeaveFirstRound;

	/// <summary>
	/// Reads the prefs file that a run saved in the given folder, so a test can check what was
	/// persisted.
	/// </summary>
	static string Prefs(string _dir) => File.ReadAllText(Path.Combine(_dir, "playerprefs.txt"));

	/// <summary>
	/// Returns the value on the last line of the form "_text: value", which is the latest state of
	/// that text; Last throws when no line matches.
	/// </summary>
	static string Last(string _output, string _text) => Regex.Matches(_output, "(?m)" + _text + ": (.*)$").Last().Groups[1].Value;

	[Fact]
	public void StoreFreePacksPayOnceAnUnpaidPackGrantsNothingAndTheApprovedRestaurantPackUnlocksEachWithItsOwnQuest()
	{
		string prefs = GameRun.NewPrefs();
		string output = GameRun.PlayApproving("kawaiikitchen.scenariopack", prefs, Menu, "click store\nwait 1",
			"click freePackAButton\nwait 2\nclick freePackBButton\nwait 2\nclick freePackAButton\nclick freePackBButton\nwait 2\nscreen",
			"click pack0\nwait 1\nscreen", "click banner\nwait 1\nscreen");
		string[] screens = output.Split("> screen");

		// After free packs A and B were each clicked twice, coins must equal pack B's listed coins
		// and gems must stay at 1, so a second click grants nothing; screen 2, after the failed
		// gem purchase, must show the same totals.
		string freeCoins = Regex.Match(screens[1], @"freePackBCoins: (\d+) coins").Groups[1].Value;
		Assert.Contains("storePanel/coinsController/coinsText: " + freeCoins + "\n", screens[1]);
		Assert.Contains("storePanel/coinsController/hardCoinsText: 1\n", screens[1]);
		Assert.Contains("purchase of kawaiikitchen.hardcoins0 failed", output);
		Assert.Contains("storePanel/coinsController/coinsText: " + freeCoins + "\n", screens[2]);
		Assert.Contains("storePanel/coinsController/hardCoinsText: 1\n", screens[2]);
		Assert.Contains("purchase of kawaiikitchen.scenariopack paid", output);
		Assert.DoesNotContain("text main/Canvas/storePanel/", screens[3]);
		Assert.DoesNotContain("Exception", output);

		string saved = Prefs(prefs);
		for (int i = 1; i < 10; i++)
			Assert.Contains("\tunlockedCharacters_" + i + "\t1\n", saved);
		// Collects the id of every quest whose progress is saved as 1; sorting them before the
		// comparison makes their order in the file irrelevant.
		int[] quests = Regex.Matches(saved, @"tutorialQuestsProgress_(\d+)\t1\n").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(new[] { 52, 53, 54, 55, 57, 65, 73, 81, 89 }, quests.OrderBy(x => x));
	}

	[Fact]
	public void OptionsSoundOffAndTheLanguageAreKeptAcrossARestartAndTheLanguageChangesTheTexts()
	{
		string prefs = GameRun.NewPrefs();
		string first = GameRun.PlayIn(prefs, Menu, "click options\nwait 1\nclick optionsPanel/sfx1\nclick nextLanguage\nwait 1\nscreen");
		Assert.Contains("play/label: Jugar\n", first);
		Assert.Contains("optionsPanel/title: Opciones\n", first);

		string again = GameRun.PlayIn(prefs, Menu, "screen\nclick options\nwait 1\nget optionsPanel/sfx0 isActiveAndEnabled\nget optionsPanel/sfx1 isActiveAndEnabled");
		Assert.Contains("play/label: Jugar\n", again);
		Assert.Contains("sfx0 Button.isActiveAndEnabled: True", again);
		Assert.Contains("sfx1 Button.isActiveAndEnabled: False", again);
	}

	[Fact]
	public void ShareWritesAnImageAndPaysTheDailyGemOnceForTheRestaurantJustUnlocked()
	{
		string output = GameRun.Play(Menu, GameRun.Rich, "click share\nwait 2\nscreen",
			"click next\nwait 1\nclick unlock\nwait 2\nscreen", "click share\nwait 2\nscreen", "click share\nwait 2\nscreen");
		string[] screens = output.Split("> screen");

		int Gems(int _screen) => int.Parse(Last(screens[_screen], "mainHUD/coinsController/hardCoinsText"));
		// Gems after the first share are still the starting 10000, so a share before any unlock
		// pays nothing; screens 3 and 4 show one gem for the new restaurant and none for a
		// repeated share.
		Assert.Equal(10000, Gems(1));
		Assert.Equal(Gems(2) + 1, Gems(3));
		Assert.Equal(Gems(3), Gems(4));
		// Each of the three shares logs its file, and the first image must begin with the PNG
		// signature bytes.
		Assert.Equal(3, Regex.Matches(output, "Share: .*files=").Count);
		string image = Regex.Match(output, "Share: .*files=(.*)").Groups[1].Value;
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(image).Take(4));
	}

	[Fact]
	public void ARoundsScoreIsReportedAndShownOnTheLeaderboard()
	{
		// Two batches of ingredient clicks, then a 60-second wait ends the round before the
		// ranking button is clicked.
		string output = GameRun.Play("wait 8", "click meat\nclick cheese\nclick cheese\nclick red\nwait 1",
			"click meat\nclick cheese\nclick cheese\nwait 1\nclick meat\nclick red\nwait 60\nscreen", "click gameOver/rankingButton\nwait 1");

		string score = Last(output, "gameOver/score");
		Assert.NotEqual("0", score);
		Assert.Contains("Social: score " + score + " reported to LEADERBOARD_ID", output);
		Assert.Contains("Social: leaderboard LEADERBOARD_ID: 1. Player " + score, output);
	}

	[Fact]
	public void TheResetNotificationIsScheduledAtStartNotWithTheOptionOffAndDuringASessionBegunAfterTheWindowEnded()
	{
		string prefs = GameRun.NewPrefs();
		string start = GameRun.PlayIn(prefs, "wait 8");
		// The first start must schedule id 5 to fall due within the next 43200 seconds.
		long due = long.Parse(Regex.Match(start, "Notification: scheduled id=5 in (\\d+)s \"New quests!\"").Groups[1].Value);
		Assert.InRange(due, 1, 43200);

		// The saved window moves back by one: this session begins after it ended.
		string file = Path.Combine(prefs, "playerprefs.txt");
		// Subtracts 43200 from the saved startTime line; (?m) makes ^ and $ match at each line of
		// the file.
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), @"(?m)^(s\tstartTime\t)(\d+)$", m => m.Groups[1].Value + (long.Parse(m.Groups[2].Value) - 43200)));
		string late = GameRun.PlayIn(prefs, "wait 8", Menu, "click options\nwait 1\nclick optionsPanel/notifications1\nwait 1");
		// From the first cancel onward, this run must log exactly one schedule for id 5.
		string session = late.Substring(late.IndexOf("Notification: cancelled all"));
		Assert.Single(Regex.Matches(session, "Notification: scheduled id=5 in (\\d+)s"));

		// The notifications option was switched off in the previous run, so this start cancels
		// everything and schedules nothing.
		string off = GameRun.PlayIn(prefs, "wait 8");
		Assert.Contains("Notification: cancelled all", off);
		Assert.DoesNotContain("Notification: scheduled", off);
	}

	// The rules the notification rests on: due when the quest window ends, set only when at least its minimum time
	// ahead (and taken back when no longer); a remake drops a date notification that has passed and sets the rest.
	[Fact]
	public void TheResetNotificationIsDueAtTheWindowsEndAndSetOnlyFarEnoughAhead()
	{
		// Saves the static prefs and list that this test replaces, so the finally block can put
		// them back for later tests.
		PrefLong startTime = QuestController.startTime;
		PrefBool enabled = Options.notificationsEnabled;
		var notifs = NotificationsManager.notifs;
		try
		{
			QuestController.startTime = new PrefLong(Key("startTime"), MT.Local, -1);
			Options.notificationsEnabled = new PrefBool(Key("options_notifications"), MT.Local, true);
			var reset = new ResetNotification(5, 10);
			long now = Tools.NowSeconds();

			QuestController.startTime.SetValue(now - 43200 + 60);
			// A startTime 60 seconds short of a full window puts the due time about 60 seconds
			// away, with 58 allowing for the clock to move; at 9 seconds away, below 10, Schedule
			// clears it.
			Assert.InRange(reset.GetTime(), 58, 60);
			reset.Schedule();
			Assert.True(reset.scheduled);
			QuestController.startTime.SetValue(now - 43200 + 9);
			reset.Schedule();
			Assert.False(reset.scheduled);

			QuestController.startTime.SetValue(now - 43200 + 60);
			// The date notification fell due 5 seconds ago, so Remake drops it and keeps only
			// reset, scheduled again.
			NotificationsManager.notifs = new System.Collections.Generic.List<NotificationInstance> { new NotificationDate(7, 10, now - 5), reset };
			NotificationsManager.Remake();
			Assert.Same(reset, Assert.Single(NotificationsManager.notifs));
			Assert.True(reset.scheduled);
		}
		finally
		{
			QuestController.startTime = startTime;
			Options.notificationsEnabled = enabled;
			NotificationsManager.notifs = notifs;
		}
	}
}
