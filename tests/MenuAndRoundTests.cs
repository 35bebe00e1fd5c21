using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The menu and the round through the example: browsing, unlocking, a round, pause, upgrades, the chefs panel, then
/// the rules the round rests on.
/// </summary>
public class MenuAndRoundTests
{
	// What the `get` commands printed for OBJECT's MEMBER (OBJECT the end of the path), in order.
	static string[] Got(string _output, string _object, string _member) =>
		Regex.Matches(_output, @"^get \S*?" + Regex.Escape(_object) + @" \w+\." + _member + @": (.*)$", RegexOptions.Multiline)
			.Select(m => m.Groups[1].Value).ToArray();

	static string Last(string _output, string _object, string _member) => Got(_output, _object, _member).Last();

	// Where the panels are: the container's x and the selected tab.
	const string Where = "wait 1\nget panelsContainer localPosition\nget menu/skins sprite\nget menu/chefs sprite\n" +
		"get menu/quests sprite\nget menu/upgrades sprite\nget menu/achievements sprite";

	static string[] Places(string _output) =>
		Regex.Matches(_output, @"panelsContainer RectTransform\.localPosition: \((-?\d+)\.00[^\n]*\n(?:.*\n)*?get \S*/menu/(\w+) Image\.sprite: menuButtonSelected")
			.Select(m => int.Parse(m.Groups[1].Value) + " " + m.Groups[2].Value).ToArray();

	[Fact]
	public void BrowsingMovesTheCarouselAPageATimeAndTheSwipeAndTabsMoveThePanelsAlike()
	{
		string output = GameRun.Play(GameRun.ToMenu,
			"click next", "wait 1", "get carousel selectedPage", "get unlockButtonText text",
			"click prev", "wait 1", "click prev", "wait 1", "get carousel selectedPage",
			"get chef_8_0(Clone) localPosition", "get chef_9_0(Clone) localPosition", "get chef_0_0(Clone) localPosition",
			"get chef_1_0(Clone) localPosition",
			"drag carousel -300 0", "wait 1", "get carousel selectedPage", "get play isActiveAndEnabled",
			"drag carousel 50 0", "wait 1", "get carousel selectedPage",
			Where,
			"drag panelsArea -300 0", Where,
			"drag panelsArea -300 0", Where,
			"drag panelsArea -300 0", Where,
			"click menu/chefs", Where,
			"drag panelsArea 300 0", Where,
			"drag panelsArea -300 0", Where,
			"drag panelsArea -20 -100", Where,
			"drag panelsArea -700 -800", Where);

		// A tap steps one restaurant (the next one locked, its price shown), so does a swipe; a short drag stays.
		Assert.Equal(new[] { "1", "-1", "0", "0" }, Got(output, "carousel", "selectedPage"));
		Assert.Equal("15", Last(output, "unlockButtonText", "text"));
		Assert.Equal("True", Last(output, "play", "isActiveAndEnabled"));
		// On the last restaurant from the first, the five chefs take the five slots.
		Assert.Equal("(-2.20, 0.20, 0.00)", Last(output, "chef_8_0(Clone)", "localPosition"));
		Assert.Equal("(0.00, 0.00, 0.00)", Last(output, "chef_9_0(Clone)", "localPosition"));
		Assert.Equal("(2.20, 0.20, 0.00)", Last(output, "chef_0_0(Clone)", "localPosition"));
		Assert.Equal("(4.40, 0.40, 0.00)", Last(output, "chef_1_0(Clone)", "localPosition"));

		// A swipe moves one panel and no further than the ends, a tab and a swipe agree, a drag that is no swipe
		// settles on the nearest panel.
		Assert.Equal(new[] {
			"0 quests", "-1080 upgrades", "-2160 achievements", "-2160 achievements", "1080 chefs", "1080 chefs",
			"0 quests", "0 quests", "-1080 upgrades" }, Places(output));
		Assert.DoesNotContain("Exception", output);
	}

	// The steps of the order at the counter, waiting for a client to come.
	static string[] NextOrder(GameRun.Typist _game)
	{
		for (int i = 0; i < 100; i++)
		{
			string[] steps = Last(_game.Type("get sequenceIndicator text"), "sequenceIndicator", "text").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			if (steps.Length > 0)
				return steps;
			_game.Type("wait 0.1");
		}
		throw new System.TimeoutException("no client came");
	}

	// Taps every step of the next order at once; its number of steps.
	static int Serve(GameRun.Typist _game)
	{
		string[] steps = NextOrder(_game);
		_game.Type(steps.Select(step => "click " + step).ToArray());
		return steps.Length;
	}

	// Plays the round out: serves every order as the screen shows it and, with _serve false, lets them wait. The
	// orders served.
	static List<string> PlayOut(GameRun.Typist _game, bool _serve = true)
	{
		var served = new List<string>();
		for (string now; Last(now = _game.Type("get GameControl status", "get sequenceIndicator text"), "GameControl", "status") == "playing";)
		{
			string order = Last(now, "sequenceIndicator", "text");
			if (order.Length == 0 || !_serve)
				_game.Type("wait 0.5");
			else
			{
				_game.Type(order.Split(' ').Select(step => "click " + step).ToArray());
				served.Add(order);
			}
		}
		return served;
	}

	// An order's pay: 10 coins and 2 a step, and the tips upgrade's percentage.
	static int Pay(int _steps, int _tips = 0) => UnityEngine.Mathf.RoundToInt((10 + 2 * _steps) * (100f + _tips) / 100f);

	static int Pay(List<string> _orders, int _tips = 0) => _orders.Sum(order => Pay(order.Split(' ').Length, _tips));

	static int Number(string _text) => int.Parse(_text.TrimStart('+'));

	// From the receipt to the menu: the receipt's continue, the clients panel's popups closed as they come, its
	// continue. What the screen showed on the way, and the menu last.
	static string CloseRound(GameRun.Typist _game)
	{
		string seen = _game.Type("wait 3", "screen", "click gameOver/continueButton");
		for (int i = 0; i < 20; i++)
		{
			string now = _game.Type("wait 3", "screen", "click ingredientPopup/close", "click coinsPopup/niceButton",
				"click skinPopup/close", "click clienchefs/continueButton");
			seen += now;
			if (!now.Contains("nothing took the click on clienchefs/continueButton"))
				return seen + _game.Type("wait 2", "screen");
		}
		throw new System.TimeoutException("the clients panel did not close");
	}

	static string Shown(string _screen, string _path) => Regex.Matches(_screen, "^text \\S*" + Regex.Escape(_path) + ": (.*)$", RegexOptions.Multiline).Last().Groups[1].Value;

	[Fact]
	public void ARoundPaysWhatWasServedThroughTheReceiptAndTheClientsPanel()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type("wait 8");
		List<string> served = PlayOut(game);
		// Double by video: the video shows, and its reward pays the round's coins once more.
		string video = game.Type("wait 3", "click gameOver/multiplyButton", "get mainHUD/coinsController/coinsText text");
		string seen = CloseRound(game);

		// The receipt: the pay of the orders served, in the normal and the on-fire pool; the steps; no fails.
		int pay = Pay(served);
		Assert.Contains("Ad: rewarded video shown", video);
		Assert.Equal(pay.ToString(), Last(video, "coinsController/coinsText", "text"));
		Assert.Equal(pay, Number(Shown(seen, "gameOver/coinsWonNormal")) + Number(Shown(seen, "gameOver/coinsWonOnFire")));
		Assert.True(Number(Shown(seen, "gameOver/coinsWonOnFire")) > 0);
		Assert.Equal(served.Sum(order => order.Split(' ').Length).ToString(), Shown(seen, "gameOver/ordersServed"));
		Assert.Equal(served.Count.ToString(), Shown(seen, "gameOver/matchTime"));
		Assert.Equal("0", Shown(seen, "gameOver/ordersMissed"));
		Assert.Equal("+0", Shown(seen, "gameOver/hardCoinsWon"));
		// The clients panel: a heart for each client served; 30 and more are two levels, each with its unlock.
		Assert.Equal(served.Count, Enumerable.Range(0, 3).Sum(i => Number(Shown(seen, "clienchefs/clientsExp" + i))));
		Assert.InRange(served.Count, 30, 59);
		Assert.Contains("ingredientPopup/ingredientName: Tomato!", seen);
		Assert.Contains("ingredientPopup/ingredientName: Lettuce!", seen);
		// The menu: the doubled pay in the coins, the new record and level.
		Assert.Equal((2 * pay).ToString(), Shown(seen, "mainHUD/coinsController/coinsText"));
		Assert.Equal("Record: " + pay, Shown(seen, "mainHUD/record"));
		Assert.Equal("3", Shown(seen, "lvlBarObject/lvl"));
		Assert.DoesNotContain("Exception", seen);
	}

	[Fact]
	public void PausingFreezesTheRoundAndQuittingPaysNothing()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type("wait 8");
		Serve(game);
		Serve(game);
		string output = game.Type("wait 2", "get ingameCoins/coinsText text",
			"click pauseButton", "get gameTimeText text", "wait 5", "get gameTimeText text",
			"click shakes", "click resume", "click back", "wait 5", "get gameTimeText text",
			"click resume", "wait 2", "get gameTimeText text",
			"click pauseButton", "click quit", "wait 2", "get GameControl status", "get mainHUD/coinsController/coinsText text");

		Assert.True(Number(Last(output, "ingameCoins/coinsText", "text")) > 0);
		// Paused, the shake menu and back: the time stands; resumed, it runs.
		string[] times = Got(output, "gameTimeText", "text");
		Assert.Equal(times[0], times[1]);
		Assert.Equal(times[0], times[2]);
		Assert.Equal(int.Parse(times[0]) - 2, int.Parse(times[3]));
		Assert.Contains("click: nothing took the click on resume", output);
		// Quit: the menu, and the pool not paid.
		Assert.Equal("main", Last(output, "GameControl", "status"));
		Assert.Equal("0", Last(output, "coinsController/coinsText", "text"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void UpgradesTakeTheirPriceOrOpenTheStoreAndTheNextRoundHasTheAddedTime()
	{
		string output = GameRun.Play(GameRun.ToMenu,
			"click upgrade0/button", "wait 1", "get storePanel isActiveAndEnabled", "call storePanel Close",
			GameRun.Rich, "click upgrade0/button", "wait 1", "get storePanel isActiveAndEnabled",
			"get mainHUD/coinsController/coinsText text", "get upgrade0/lvl text", "get upgrade0/price text",
			"click play", "wait 0.5", "get gameTimeText text", "get timeAddedText text");

		Assert.Equal(new[] { "True", "False" }, Got(output, "storePanel", "isActiveAndEnabled"));
		Assert.Equal("9500", Last(output, "coinsController/coinsText", "text"));
		Assert.Equal("Level 1", Last(output, "upgrade0/lvl", "text"));
		Assert.Equal("1000", Last(output, "upgrade0/price", "text"));
		Assert.Equal("62", Last(output, "gameTimeText", "text"));
		Assert.Equal("+2", Last(output, "timeAddedText", "text"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void UnlockingARestaurantTakesItsGemsOrOpensTheStore()
	{
		string output = GameRun.Play(GameRun.ToMenu,
			"click next", "wait 1", "click unlock", "wait 1", "get storePanel isActiveAndEnabled", "call storePanel Close",
			GameRun.Rich, "click unlock", "wait 1", "get storePanel isActiveAndEnabled",
			"get mainHUD/coinsController/hardCoinsText text", "get play isActiveAndEnabled", "get unlock isActiveAndEnabled");

		Assert.Equal(new[] { "True", "False" }, Got(output, "storePanel", "isActiveAndEnabled"));
		Assert.Equal("9985", Last(output, "coinsController/hardCoinsText", "text"));
		Assert.Equal("True", Last(output, "play", "isActiveAndEnabled"));
		Assert.Equal("False", Last(output, "unlock", "isActiveAndEnabled"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheChefsPanelEquipsAnUnlockedChefAndShowsALockedOnesProgress()
	{
		// The debug menu's kitchen: "Unlock Clients" (third of its second row) fills every chef's progress.
		string unlockClients = GameRun.Rich.Replace("gui 100 450\ngui 500 450", "gui 900 642");
		string output = GameRun.Play(GameRun.ToMenu,
			"click chef1", "wait 1", "get chefPopup isActiveAndEnabled", "get chefPopup/progress text", "click chefPopup/close",
			unlockClients, "click chef1", "wait 1", "get chefPopup isActiveAndEnabled", "get chef_0_1(Clone) localPosition");

		Assert.Equal(new[] { "True", "False" }, Got(output, "chefPopup", "isActiveAndEnabled"));
		Assert.Equal("0/200", Last(output, "chefPopup/progress", "text"));
		Assert.Equal("(0.00, 0.00, 0.00)", Last(output, "chefsContainer/chef_0_1(Clone)", "localPosition"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AWrongTapOrALostClientIsAFailAndBreaksTheStreakWhileThreeQuickServesSetTheFire()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type("wait 8");
		int first = Serve(game), second = Serve(game);
		// The second client, served as soon as it came, leaves and does not slide back in.
		string gone = game.Type("wait 0.8", "get clientPosition0/chef_0_1(Clone) position",
			"get clientPosition1/chef_0_2(Clone) position", "get clientPosition2/chef_0_3(Clone) position");
		Assert.Single(Got(gone, "(Clone)", "position").Select(p => p.Split(", ")[1]).Distinct());
		// Onion is locked in a first round: a wrong tap for any order; the order stays as it was.
		string[] third = NextOrder(game);
		string wrong = game.Type("click onion", "get sequenceIndicator text");
		Assert.Equal(string.Join(" ", third), Last(wrong, "sequenceIndicator", "text"));
		game.Type(third.Select(step => "click " + step).ToArray());
		// The wrong tap broke the streak: the fire comes with the fifth serve, and the sixth is paid into its pool.
		int normal = Pay(first) + Pay(second) + Pay(third.Length) + Pay(Serve(game)) + Pay(Serve(game));
		int onFire = Pay(Serve(game));
		// The next client waits: angry below a quarter of its patience, very angry below a tenth, then gone.
		NextOrder(game);
		var states = new List<string>();
		for (string now; Last(now = game.Type("wait 0.5", "get sequenceIndicator text", "get clientPosition0/chef_0_1(Clone) state",
			"get clientPosition1/chef_0_2(Clone) state", "get clientPosition2/chef_0_3(Clone) state"), "sequenceIndicator", "text").Length > 0;)
			foreach (string state in Got(now, "(Clone)", "state"))
				if (state.EndsWith("Angry") && (states.Count == 0 || states.Last() != state))
					states.Add(state);
		Assert.Equal(new[] { "Angry", "VeryAngry" }, states);
		PlayOut(game, false);
		string seen = CloseRound(game);

		Assert.Equal(normal, Number(Shown(seen, "gameOver/coinsWonNormal")));
		Assert.Equal(onFire, Number(Shown(seen, "gameOver/coinsWonOnFire")));
		// Fails: the wrong tap and each client lost (the unhappy ones).
		int lost = int.Parse(Shown(seen, "gameOver/recordTime"));
		Assert.True(lost >= 1);
		Assert.Equal(1 + lost, int.Parse(Shown(seen, "gameOver/ordersMissed")));
		Assert.Equal("6", Shown(seen, "gameOver/matchTime"));
		Assert.Equal((normal + onFire).ToString(), Shown(seen, "mainHUD/coinsController/coinsText"));
	}

	[Fact]
	public void TheTipsUpgradeAddsItsPercentageToThePayAndTheGemsUpgradeIsAChanceOfAGem()
	{
		// From the debug menu, 28 times its 10000 coins: the ten gem levels (272500) and three tip levels (4500).
		string rich = GameRun.Rich.Replace("gui 100 450", string.Join("\n", Enumerable.Repeat("gui 100 450", 28)));
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type(GameRun.ToMenu, rich);
		game.Type(Enumerable.Repeat("click upgrade2/button", 10).Concat(Enumerable.Repeat("click upgrade1/button", 3)).ToArray());
		string bought = game.Type("wait 1", "get mainHUD/coinsController/coinsText text", "click play", "wait 1");
		Assert.Equal("3000", Last(bought, "coinsController/coinsText", "text"));
		List<string> served = PlayOut(game);
		string seen = CloseRound(game);

		// Each order pays 15% more; about one in seventeen orders (6%) also pays a gem.
		int pay = Pay(served, 15);
		Assert.Equal(pay, Number(Shown(seen, "gameOver/coinsWonNormal")) + Number(Shown(seen, "gameOver/coinsWonOnFire")));
		int gems = Number(Shown(seen, "gameOver/hardCoinsWon"));
		Assert.InRange(gems, 1, served.Count / 4);
		Assert.Equal((3000 + pay).ToString(), Shown(seen, "mainHUD/coinsController/coinsText"));
		Assert.Equal((10000 + gems).ToString(), Shown(seen, "mainHUD/coinsController/hardCoinsText"));
	}

	[Fact]
	public void LevelsUnlockTheRestaurantsNextItemsInTurnThenPayTheAlternatePrize()
	{
		using var game = new GameRun.Typist(GameRun.NewPrefs());
		game.Type("wait 8");
		List<string> first = PlayOut(game);
		CloseRound(game);

		// The second round orders what the first unlocked, and nothing still locked; its level unlocks a shake.
		game.Type("click play");
		List<string> second = PlayOut(game);
		string seen = CloseRound(game);
		string steps = " " + string.Join(" ", second) + " ";
		Assert.Contains(" tomato ", steps);
		Assert.Contains(" lettuce ", steps);
		Assert.DoesNotContain(" onion ", steps);
		Assert.DoesNotContain(" bacon ", steps);
		Assert.DoesNotContain(" egg ", steps);
		Assert.Contains("ingredientPopup/ingredientName: New peach shake!", seen);
		Assert.Equal("4", Shown(seen, "lvlBarObject/lvl"));

		// With everything unlocked (the debug menu's "UnlockIngredients"), the next level pays its alternate prize,
		// 50 coins at level 4.
		game.Type(GameRun.Rich.Replace("gui 100 450\ngui 500 450", "gui 900 450"), "click play");
		List<string> third = PlayOut(game);
		seen = CloseRound(game);
		Assert.Contains("coinsPopup/coinNumberText: 50 coins", seen);
		Assert.Equal("5", Shown(seen, "lvlBarObject/lvl"));
		Assert.Equal((Pay(first) + Pay(second) + Pay(third) + 50).ToString(), Shown(seen, "mainHUD/coinsController/coinsText"));
		Assert.DoesNotContain("Exception", seen);
	}
}
