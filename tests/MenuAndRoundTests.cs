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

		// Taps step one restaurant, the next one locked and priced; a drag steps back, a short one stays.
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
}
