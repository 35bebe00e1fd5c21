/*
 * Drives one scripted run through GameRun.Play and checks its text output: a loading screen, a
 * lifting curtain, then a menu with zeroed counters and a round already under way.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
	[Fact]
	public void AFirstTimePlayerSeesTheLoadingThenTheMenuAndIsPutInARound()
	{
		// The repeated step waits a quarter second and reads the curtain 24 times, six seconds in
		// all, so that its rise is sampled.
		string output = GameRun.Play("wait 2.05", "screen", string.Concat(Enumerable.Repeat("wait 0.25\nget Curtain position\n", 24)), "screen");
		string[] screens = output.Split("> screen");

		Assert.Matches(@"text init/loadingCanvas/tex: Loading\.\.\. \d+%", screens[1]);
		// Once it starts to lift, the curtain is gone a little after its lift's second.
		Assert.InRange(Regex.Matches(output, @"Curtain Transform\.position: \(0\.00, [1-9]").Count, 1, 5);
		string menu = screens[2];
		Assert.DoesNotContain("text init/", menu);
		Assert.Contains("/coinsText: 0\n", menu);
		Assert.Contains("/hardCoinsText: 0\n", menu);
		Assert.Contains("/record: Record: 0\n", menu);
		Assert.Contains("/lvl: 1\n", menu);
		int timeLeft = int.Parse(Regex.Match(menu, @"ingameHUD/gameTimeText: (\d+)").Groups[1].Value);
		Assert.InRange(timeLeft, 1, 59);
		Assert.Matches(@"ingameHUD/sequenceIndicator: \S", menu);
		Assert.DoesNotContain("Exception", output);
	}
}
