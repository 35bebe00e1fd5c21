/*
 * Runs the game through GameRun with typed command scripts and checks the printed output. It
 * covers the round's music clip and its volume with music off, and coins, record and an upgrade
 * kept across a restart on one prefs folder. It also covers the consent popup asked for by a
 * server folder, the analytics object its answers remove and create, and the debug menu's coin
 * buttons and ChefMerger copy. Outputs are split on a marker such as "> screen", so index 0 holds
 * what came before the first marked command and each later index what followed one.
 */
using System;
using System.IO;
using Xunit;

/// <summary>Sound, saved progress, consent and the debug tools, through the example.</summary>
public class SoundSaveConsentDebugTests
{
	const string Music = "get MelvovexSound clip\nget MelvovexSound isPlaying\nget MelvovexSound volume";
	// The debug menu's DEBUG button, KITCHEN tab, its two first buttons (10000 coins, 10000 gems), CLOSE.
	const string KitchenCoins = "gui 50 1850\ngui 500 300\ngui 100 450\ngui 500 450\ngui 100 50\nwait 1\nscreen";

	/// <summary>
	/// Builds _count lines of "click _name"; the array of nulls only fixes how many.
	/// </summary>
	static string Taps(string _name, int _count) => string.Join("\n", Array.ConvertAll(new string[_count], _ => "click " + _name));

	[Fact]
	public void TheRoundsMusicPlaysItsClipAndAtVolumeZeroWithMusicOff()
	{
		// Split on the replay, runs[1] follows the options' music1 tap: the same clip plays, but
		// at volume 0.
		string[] runs = GameRun.Play("wait 8", Music, GameRun.LeaveFirstRound,
			"click options\nwait 1\nclick music1\nclick optionsPanel/close\nwait 1\nclick play\nwait 3", Music).Split("> click play");

		Assert.Contains("MelvovexSound AudioSource.clip: ingame_music\n", runs[0]);
		Assert.Contains("MelvovexSound AudioSource.isPlaying: True\n", runs[0]);
		Assert.Contains("MelvovexSound AudioSource.volume: 1\n", runs[0]);
		Assert.Contains("MelvovexSound AudioSource.clip: ingame_music\n", runs[1]);
		Assert.Contains("MelvovexSound AudioSource.isPlaying: True\n", runs[1]);
		Assert.Contains("MelvovexSound AudioSource.volume: 0\n", runs[1]);
		Assert.DoesNotContain("Exception", runs[0] + runs[1]);
	}

	[Fact]
	public void ARoundsPayItsRecordAndAnUpgradeAreKeptAndTheFirstRoundIsNotRepeated()
	{
		string prefs = GameRun.NewPrefs();
		// Seed 1 deals meat, cheese, cheese, red first: one order, paid 10 and 2 a step.
		string first = GameRun.PlayIn(prefs, "wait 8\nclick meat\nclick cheese\nclick cheese\nclick red",
			"wait 62\nclick gameOver/continueButton\nwait 2\nclick clienchefs/continueButton\nwait 2\nscreen", GameRun.Rich,
			"click upgrades\nwait 1\nclick upgrade0/button\nwait 1");
		// The second run reuses the prefs folder, so the coins left after Rich and the upgrade,
		// the record, the upgrade level and an empty round HUD all come from saved progress.
		string again = GameRun.PlayIn(prefs, "wait 8", "screen");

		// 18 is 10 for the order plus 2 for each of its four steps.
		Assert.Contains("mainHUD/coinsController/coinsText: 18\n", first);
		Assert.Contains("mainHUD/coinsController/coinsText: 9518\n", again);
		Assert.Contains("mainHUD/record: Record: 18\n", again);
		Assert.Contains("upgrade0/lvl: Level 1\n", again);
		Assert.Contains("ingameHUD/gameTimeText: \n", again);
		Assert.Contains("ingameHUD/sequenceIndicator: \n", again);
		// The first start counted a session; the restart, moments later, goes on with it.
		Assert.Contains("\tanalytics_total_sessions\t1\n", File.ReadAllText(Path.Combine(prefs, "playerprefs.txt")));
		Assert.DoesNotContain("Exception", first + again);
	}

	[Fact]
	public void TheConsentPopupShowsWhenTheServerAsksAndItsAnswersRemoveAndCreateTheAnalyticsObject()
	{
		// A fresh temp folder passed as --server holds activeG_ANDROID set to "y"; the run without
		// it shows no popup.
		string server = Path.Combine(Path.GetTempPath(), "consent-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, "activeG_ANDROID"), "y");
		string prefs = GameRun.NewPrefs();
		string[] asks = { "--prefs", prefs, "--server", server };
		const string analytics = "frames 1\nget GameAnalytics(Clone) name";

		string silent = GameRun.Play("wait 8", "get Consent(Clone) name");
		string first = GameRun.Start(asks, "wait 8", "get Consent(Clone)/no name", "click Consent(Clone)/no", analytics);
		// again[0] holds what preceded the first analytics query: the same prefs, already
		// answered, show no popup; after it the object is absent, present after yes, and absent
		// again after no.
		string[] again = GameRun.Start(asks, "wait 8", "get Consent(Clone) name", analytics,
			"call Beacon ShowConsent\nclick Consent(Clone)/yes", analytics,
			"call Beacon ShowConsent\nclick Consent(Clone)/no", analytics).Split("> get GameAnalytics(Clone) name");

		Assert.Contains("error: no object named Consent(Clone)\n", silent);
		Assert.Contains("get Consent(Clone)/no Button.name: no\n", first);
		Assert.EndsWith("error: no object named GameAnalytics(Clone)\n", first.Split("> quit")[0]);
		Assert.Contains("error: no object named Consent(Clone)\n", again[0]);
		Assert.StartsWith("\nerror: no object named GameAnalytics(Clone)\n", again[1]);
		Assert.StartsWith("\nget GameAnalytics(Clone) Transform.name: GameAnalytics(Clone)\n", again[2]);
		Assert.StartsWith("\nerror: no object named GameAnalytics(Clone)\n", again[3]);
		Assert.DoesNotContain("Exception", first + string.Concat(again));
	}

	[Fact]
	public void TenTapsOnTheVersionTurnTheDebugMenuOnItsKitchenGivesCoinsAndChefMergerCopiesTheTargetsParts()
	{
		// Nine taps leave the debug menu off, so the first KitchenCoins leaves 0 coins; the tenth,
		// on the next options visit, turns it on and the second KitchenCoins gives 10000 coins and
		// gems.
		string[] screens = GameRun.Play("wait 8", GameRun.LeaveFirstRound, "click options\nwait 1", Taps("versionText", 9), "click optionsPanel/close\nwait 1",
			KitchenCoins, "click options\nwait 1\nclick versionText\nclick optionsPanel/close\nwait 1", KitchenCoins,
			"set ChefMerger phase1 true\nframes 1\nget chef_0_0(Clone) index\nget chef_0_0(Clone)/mouth sprite\nget chef_0_0/mouth sprite").Split("> screen");

		Assert.Contains("mainHUD/coinsController/coinsText: 0\n", screens[1]);
		Assert.Contains("mainHUD/coinsController/coinsText: 10000\n", screens[2]);
		Assert.Contains("mainHUD/coinsController/hardCoinsText: 10000\n", screens[2]);
		// The copy of the template (chef_0_0) takes restaurant 1's chef's index and mouth; the template keeps its own.
		Assert.Contains("get chef_0_0(Clone) ChefController.index: 1\n", screens[2]);
		Assert.Contains("get chef_0_0(Clone)/mouth SpriteRenderer.sprite: chef_1_0_normalMouth\n", screens[2]);
		// The template prints under its full path main/prefabs/chef_0_0.
		Assert.Contains("get main/prefabs/chef_0_0/mouth SpriteRenderer.sprite: chef_0_0_normalMouth\n", screens[2]);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}
}
