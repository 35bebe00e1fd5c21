using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Daily quests, the chest and the reset panel, achievements, the monthly event.</summary>
public class QuestTests
{
	// From the menu: ten taps on the options' version turn the debug menu on; DEBUG shows it, KITCHEN opens that
	// section, CLOSE hides it. Later, "gui 50 1850" shows it again on KITCHEN.
	const string Debug = "click options\nwait 1\n" +
		"click versionText\nclick versionText\nclick versionText\nclick versionText\nclick versionText\n" +
		"click versionText\nclick versionText\nclick versionText\nclick versionText\nclick versionText\n" +
		"click optionsPanel/close\nwait 1\ngui 50 1850\ngui 500 300\ngui 100 50\nwait 1";
	// KITCHEN buttons (three a row from y 384, 360 x 192 pixels each).
	const string CompleteQuests = "gui 50 1850\ngui 900 1050\ngui 100 50\nwait 1";
	const string Gems10000 = "gui 50 1850\ngui 500 450\ngui 100 50\nwait 1";
	// Each claim's coins popup is closed with its button.
	const string ClaimAll = "click quests\nwait 1\n" + CompleteQuests + "\n" +
		"click mission0/claimButton\nwait 1\nclick coinsPopup/niceButton\n" +
		"click mission1/claimButton\nwait 1\nclick coinsPopup/niceButton\n" +
		"click mission2/claimButton\nwait 1\nclick coinsPopup/niceButton\n" +
		"click quests/claimButton\nwait 1\nclick coinsPopup/niceButton\nwait 1";

	static string Shown(string _screen, string _path) => Regex.Match(_screen, Regex.Escape(_path) + @": (.*)\n").Groups[1].Value;
	static int Coins(string _screen) => int.Parse(Shown(_screen, "mainHUD/coinsController/coinsText"));
	static int Gems(string _screen) => int.Parse(Shown(_screen, "mainHUD/coinsController/hardCoinsText"));
	static string Mission(string _screen, int _slot) => Shown(_screen, "mission" + _slot + "/progressionText");
	// The achievements panel showing the description that matches _pattern.
	static string Achievement(string _screen, string _pattern) => Regex.Match(_screen, @"(achievement\d+)/description: " + _pattern + "\n").Groups[1].Value;

	// Serves _orders orders of the round under way, tapping the steps the screen shows; returns each one's steps.
	static List<string> Serve(GameRun.Typist _game, int _orders)
	{
		var served = new List<string>();
		while (served.Count < _orders)
		{
			string screen = _game.Type("screen"), steps = Shown(screen, "ingameHUD/sequenceIndicator");
			Assert.NotEqual("0", Shown(screen, "ingameHUD/gameTimeText"));
			if (steps.Length == 0)
			{
				_game.Type("wait 0.25");
				continue;
			}
			_game.Type(steps.Split(' ').Select(s => "click " + s).ToArray());
			served.Add(steps);
		}
		return served;
	}

	[Fact]
	public void ARoundMovesTheQuestsAndAnUnfinishedQuestPaysNothing()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type("wait 8");
		int burgers = Serve(game, 4).Count(s => s.StartsWith("meat"));
		string menu = game.Type("wait 60", "click gameOver/continueButton", "wait 2", "click clienchefs/continueButton", "wait 2",
			"click quests", "wait 1", "screen");

		// Seed 1 deals "Serve 15 burgers", "Serve 10 banana shakes" and "Play 3 rounds".
		Assert.Equal("Serve 15 burgers", Shown(menu, "mission0/description"));
		Assert.Equal(burgers + " / 15", Mission(menu, 0));
		Assert.Equal("1 / 3", Mission(menu, 2));

		string claimed = game.Type("click mission0/claimButton", "wait 1", "screen");
		Assert.DoesNotContain("coinsPopup/", claimed);
		Assert.Equal(Coins(menu), Coins(claimed));
		Assert.Equal(burgers + " / 15", Mission(claimed, 0));
	}

	[Fact]
	public void FullQuestsPayTheirCoinsTheChestFollowsAndTheResetPanelDealsNewQuests()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type(GameRun.ToMenu, GameRun.Rich, "click quests", "wait 1", CompleteQuests);
		var coins = new List<int>();
		foreach (string claim in new[] { "click mission0/claimButton", "click mission1/claimButton", "click mission2/claimButton", "click mission2/claimButton" })
			coins.Add(Coins(game.Type(claim, "wait 1", "click coinsPopup/niceButton", "wait 1", "screen")));
		Assert.Equal(new[] { 10050, 10125, 10225, 10225 }, coins);

		string chest = game.Type("click quests/claimButton", "wait 1", "screen", "click coinsPopup/niceButton", "wait 1", "screen");
		string paid = Shown(chest, "coinsPopup/coinNumberText");
		Assert.Contains(paid, new[] { "250 coins", "3 gems" });
		string[] after = chest.Split("> screen");
		Assert.Equal(paid == "250 coins" ? (10475, 10000) : (10225, 10003), (Coins(after[2]), Gems(after[2])));
		Assert.Equal("0", Shown(after[2], "resetPanel/resetQuestsPrice"));
		Assert.DoesNotContain("mission0/progressionText", after[2]);

		string reset = game.Type("click hardCoinResetButton", "wait 1", "screen");
		Assert.DoesNotContain("resetPanel/", reset);
		for (int i = 0; i < 3; i++)
			Assert.StartsWith("0 / ", Mission(reset, i));
		Assert.Equal(Gems(after[2]), Gems(reset));
	}

	// The first reset of all is free; a video resets once a window; then each reset costs 10 gems more, and too
	// few gems open the store instead.
	[Fact]
	public void TheResetIsFreeThenByVideoThenForRisingGems()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type(GameRun.ToMenu, Debug);

		string first = game.Type(ClaimAll, "screen", "click videoResetButton", "wait 3", "screen");
		Assert.Equal("0", Shown(first, "resetQuestsPrice"));
		Assert.Contains("Ad: rewarded video rewarded", first);
		Assert.StartsWith("0 / ", Mission(first.Split("> screen")[2], 0));

		string second = game.Type(ClaimAll, "screen", "click videoResetButton", "click hardCoinResetButton", "wait 1", "screen");
		Assert.Equal("0", Shown(second, "resetQuestsPrice"));
		Assert.Contains("click: nothing took the click on videoResetButton", second);
		Assert.StartsWith("0 / ", Mission(second.Split("> screen")[2], 0));

		string third = game.Type(ClaimAll, "screen", "click hardCoinResetButton", "wait 1", "screen");
		int gems = Gems(third.Split("> screen")[1]);
		Assert.Equal("10", Shown(third, "resetQuestsPrice"));
		Assert.True(gems < 10);
		Assert.Contains("storePanel/", third.Split("> screen")[2]);
		Assert.Contains("resetPanel/", third.Split("> screen")[2]);

		string paid = game.Type("click storePanel/close", "wait 1", Gems10000, "click hardCoinResetButton", "wait 1", "screen", ClaimAll, "screen");
		string[] screens = paid.Split("> screen");
		Assert.Equal(gems + 10000 - 10, Gems(screens[1]));
		Assert.Equal("20", Shown(screens[2], "resetQuestsPrice"));
	}

	// Tier by tier: 1, 3 and 5 gems, each only once reached, and nothing past the last; a claim shows the next tier.
	[Fact]
	public void TheTiersPayOneThreeAndFiveGems()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type(GameRun.ToMenu, Debug, "click achievements", "wait 1");
		var gems = new List<int>();
		string next = null;
		// Complete Bronzes, Silver and Gold, with a second claim after the first tier and after the last.
		foreach (string step in new[] { "gui 50 1850\ngui 100 1250\ngui 100 50", "", "gui 50 1850\ngui 500 1250\ngui 100 50", "gui 50 1850\ngui 900 1250\ngui 100 50", "" })
		{
			string menu = game.Type(step, "wait 1", "screen");
			string burgers = Achievement(menu, @"Serve \d+ burgers");
			string claimed = game.Type("click " + burgers + "/claimButton", "wait 2", "screen");
			gems.Add(Gems(claimed));
			next ??= Shown(claimed, burgers + "/description");
		}
		Assert.Equal(new[] { 1, 1, 4, 9, 9 }, gems);
		Assert.Equal("Serve 500 burgers", next);
	}

	// The time left until local midnight on the first of next month, on a device 12 hours ahead of UTC.
	static string EventTimeLeft()
	{
		System.DateTime now = System.TimeZoneInfo.ConvertTimeFromUtc(System.DateTime.UtcNow, System.TimeZoneInfo.FindSystemTimeZoneById("Etc/GMT-12"));
		return QuestController.TimeLeftToStringLong((long)(new System.DateTime(now.Year, now.Month, 1).AddMonths(1) - now).TotalSeconds);
	}

	[Fact]
	public void AnEventCollectPaysTheNextPrizeAndAnUnpaidCollectAllNothing()
	{
		string zone = System.Environment.GetEnvironmentVariable("TZ");
		System.Environment.SetEnvironmentVariable("TZ", "Etc/GMT-12");
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		System.Environment.SetEnvironmentVariable("TZ", zone);
		game.Type(GameRun.ToMenu);
		string before = EventTimeLeft();
		string open = game.Type("click event", "wait 1", "screen");
		Assert.Contains(Shown(open, "specialEvent/timeLeft"), new[] { before, EventTimeLeft() });
		string first = game.Type("click collect", "wait 2", "screen");
		Assert.Equal("100 coins", Shown(first, "coinsPopup/coinNumberText"));
		Assert.Equal("100", Shown(first, "coinsPopup/coinsController/coinsText"));

		string unpaid = game.Type("click event", "wait 1", "click collectAllButton", "wait 2", "screen");
		Assert.Contains("purchase of kawaiikitchen.collectall failed", unpaid);
		Assert.Equal("100", Shown(unpaid, "coinsPopup/coinsController/coinsText"));
		Assert.Equal("0", Shown(unpaid, "coinsPopup/coinsController/hardCoinsText"));

		// The progression stayed: the next collect pays the second prize, 3 gems.
		string second = game.Type("click collect", "wait 2", "screen");
		Assert.Equal("3 gems", Shown(second, "coinsPopup/coinNumberText"));
		Assert.Equal("3", Shown(second, "coinsPopup/coinsController/hardCoinsText"));
	}
}

/// <summary>QuestController's counting of a round's orders, with no scene.</summary>
public class QuestObjectiveTests
{
	// The extras objective counts every finished order with an extra: nuggets (0), ice cream (1) and muffins (2).
	[Fact]
	public void ServedExtrasCountNuggetsIceCreamAndMuffins()
	{
		var orders = new[] { (0, true), (0, true), (1, true), (2, true), (-1, true), (0, false), (2, false) }
			.Select(o => new Cooking.Order { extraAdded = o.Item1, finished = o.Item2 }).ToArray();
		Assert.Equal(4, MilestoneShakeTests.Count(QuestController.Objective.Extra, -1, orders));
	}
}
