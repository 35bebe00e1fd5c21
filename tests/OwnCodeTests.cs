/*
 * Tests that call the game's own code in the test process: how Localization picks a language and
 * falls back, the time helpers in Tools, the ad gating in Publi, and how QuestController counts
 * shake orders. Most of the code touched is static, shared with the other tests, so each test
 * saves the statics, culture or environment it changes and puts them back in a finally block.
 * Cases go through Theory data wherever one rule has several outcomes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belnoren;
using StandIn;
using UnityEngine;
using Xunit;
using static TestSetup;
using MT = Pref.MergeType;

public class LocalizationTests
{
	/// <summary>
	/// The "nothing saved" marker. It has to differ from -1, which the data passes as a real saved
	/// value; in that case the device language still wins.
	/// </summary>
	const int None = -2;

	// Runs _body with the device language _device and, unless None, a saved Options language.
	static void With(int _saved, string _device, Action _body)
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		PrefInt language = Options.language;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo(_device);
			// With None there is no language pref at all, not even a default one.
			Options.language = null;
			if (_saved != None)
			{
				Options.language = new PrefInt(Key("options_language"), MT.Local, 0);
				Options.language.SetValue(_saved);
			}
			// Runs only once the culture and the pref are in place. The finally block runs it
			// again with the old ones so later tests get their language back.
			Localization.Initialize();
			_body();
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
			Options.language = language;
			Localization.Initialize();
		}
	}

	[Theory]
	[InlineData(None, "es-ES", "Jugar")]
	[InlineData(-1, "es-ES", "Jugar")]
	[InlineData(1, "en-US", "Jugar")]
	[InlineData(0, "es-ES", "Play")]
	[InlineData(None, "sv-SE", "Play")]
	public void TheSavedLanguageWinsElseTheDevicesElseEnglish(int _saved, string _device, string _expected)
	{
		// Worked cases: saved 1 on an en-US device gives "Jugar", saved 0 on es-ES gives "Play",
		// and nothing saved on sv-SE falls to English.
		With(_saved, _device, () => Assert.Equal(_expected, Localization.GetText("main_menu", 0)));
	}

	[Fact]
	public void AFreshInstallShowsTheDeviceLanguage()
	{
		// Options.Initialize runs for real below, so every static it may set is kept here and
		// restored afterwards.
		PrefBool sfx = Options.sfx, music = Options.music, connected = Options.connected, notifications = Options.notificationsEnabled;
		ServerString hopUrl = Options.hopUrl;
		float volume = MelvovexAudio.sfxVolume;
		With(None, "es-ES", () =>
		{
			try
			{
				Options.Initialize();
				Localization.Initialize();
				Assert.Equal("Jugar", Localization.GetText("main_menu", 0));
			}
			finally
			{
				Options.sfx = sfx; Options.music = music; Options.connected = connected; Options.notificationsEnabled = notifications;
				Options.hopUrl = hopUrl;
				MelvovexAudio.sfxVolume = volume;
			}
		});
	}

	// The last argument of GetText only says whether a missing entry is logged: the text is the same.
	[Theory]
	[InlineData("shake_flavors", 4, 1, "kiwi")]
	[InlineData("main_menu", 0, 2, "Play")]
	[InlineData("no_such_section", 7, 1, "no_such_section 7")]
	public void MissingTextsFallBackToEnglishAndMissingEntriesToSectionAndIndex(string _section, int _index, int _saved, string _expected)
	{
		// Per the data, a text missing in the saved language gives the English one, and an unknown
		// section gives its name and index joined by a space.
		With(_saved, "en-US", () =>
		{
			Assert.Equal(_expected, Localization.GetText(_section, _index, false));
			Assert.Equal(_expected, Localization.GetText(_section, _index, true));
			Assert.Equal(_expected, Localization.GetText(_section, _index));
		});
	}
}

public class ToolsTests
{
	[Fact]
	public void NowSecondsIsUnixTime()
	{
		// Reading the clock before and after the call, rather than comparing to one value, lets
		// the test pass when a second ticks over in between.
		long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		long now = Tools.NowSeconds();
		Assert.InRange(now, before, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}

	// Far east and far west of UTC: at any hour one of them is on another date than UTC.
	[Theory]
	[InlineData("Pacific/Kiritimati")]
	[InlineData("Etc/GMT+12")]
	public void NowDaysCountsLocalDates(string _zone)
	{
		string tz = Environment.GetEnvironmentVariable("TZ");
		try
		{
			Environment.SetEnvironmentVariable("TZ", _zone);
			// Clearing the cache makes TimeZoneInfo.Local, and so DateTime.Now, read the new TZ
			// instead of the zone cached earlier.
			TimeZoneInfo.ClearCachedData();
			// Whole local days since 1970-01-01. It is read on both sides of the call so a run
			// across midnight still passes.
			long before = (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
			long days = Tools.NowDays();
			Assert.InRange(days, before, (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	/// <summary>
	/// Worked numbers: 3725 s is 1 h 2 min 5 s, which shows as 62:05 without hours. 93784 s is 1 d
	/// 2 h 3 min 4 s, which shows as 26:03:04 with hours or 1d 02:03:04 with days.
	/// </summary>
	[Theory]
	[InlineData(3725, false, false, "62:05")]
	[InlineData(93784, true, false, "26:03:04")]
	[InlineData(93784, false, true, "1d 02:03:04")]
	[InlineData(3725, true, true, "01:02:05")]
	[InlineData(-65, false, false, "-01:05")]
	public void SecondsToTextFormats(int _seconds, bool _hours, bool _days, string _expected)
	{
		Assert.Equal(_expected, Tools.SecondsToText(_seconds, _hours, _days));
	}
}

public class PubliTests
{
	// Publi initialized as GameControl.Start does, with the network's first ads loaded.
	static void WithAds(Action _body)
	{
		Testling.ForceAds force = Testling.noAdsDebug;
		bool noads = Publi.noadsPref.content;
		try
		{
			Publi.Initialize(new PubliNetwork[] { Publi_IronSource.instance });
			Host.Step(4);
			_body();
		}
		finally
		{
			Host.Step(4);
			Testling.noAdsDebug = force;
			Publi.noadsPref.SetValue(noads);
			Publi.Initialize(new PubliNetwork[0]);
		}
	}

	[Theory]
	[InlineData(false, Testling.ForceAds.DontForce, true)]
	[InlineData(true, Testling.ForceAds.DontForce, false)]
	[InlineData(true, Testling.ForceAds.ForceOn, true)]
	[InlineData(false, Testling.ForceAds.ForceOff, false)]
	public void InterstitialsAreRefusedWithNoAdsUnlessForced(bool _bought, Testling.ForceAds _force, bool _shown)
	{
		WithAds(() =>
		{
			Publi.noadsPref.SetValue(_bought);
			Testling.noAdsDebug = _force;
			// The count is taken first so the test checks for exactly one more interstitial, and
			// only when one was expected. ForceOn shows ads despite a purchase, and ForceOff
			// refuses them without one.
			int shown = AdNetworkStandIn.shown.Count(s => s == "interstitial");
			Assert.Equal(_shown, Publi.ShowInterstitial());
			Assert.Equal(_shown ? shown + 1 : shown, AdNetworkStandIn.shown.Count(s => s == "interstitial"));
		});
	}

	[Fact]
	public void ARewardedAdCallsShowThenRewardThenCloseAndASecondWhileShowingIsRefused()
	{
		WithAds(() =>
		{
			var calls = new List<string>();
			Assert.True(Publi.ShowRewardedAd(() => calls.Add("reward"), () => calls.Add("show"), () => calls.Add("close")));
			// Made before any frame is stepped, while the first ad is still showing. The callbacks
			// only run during Host.Step, so the list holds only the first ad's calls.
			Assert.False(Publi.ShowRewardedAd(() => calls.Add("2 reward"), () => calls.Add("2 show"), () => calls.Add("2 close")));
			Host.Step(4);
			Assert.Equal(new[] { "show", "reward", "close" }, calls);
		});
	}
}

public class MilestoneShakeTests
{
	/// <summary>
	/// One theory case per entry of milestonesShake.
	/// </summary>
	public static IEnumerable<object[]> Shakes => Enumerable.Range(0, Cooking.milestonesShake.Length).Select(i => new object[] { i });

	/// <summary>
	/// A fresh quest with progress 0 and qty 10, whose prefs are stored under test keys.
	/// </summary>
	static QuestController.QuestInstance Quest(QuestController.Objective _objective, int _extraInfo)
	{
		return new QuestController.QuestInstance
		{
			index = new PrefInt(Key("quest_index"), MT.Local, 0),
			objective = _objective,
			qty = 10,
			level = 1,
			progress = new PrefInt(Key("quest_progress"), MT.Local, 0),
			claimed = new PrefBool(Key("quest_claimed"), MT.Local, false),
			extraInfo = new PrefInt(Key("quest_extra"), MT.Local, _extraInfo),
			questAttempts = new PrefInt(Key("quest_attempts"), MT.Local, 0),
		};
	}

	/// <summary>
	/// The progress a round's orders give a quest of the objective (in the first of three slots, the others Order
	/// quests), counted by QuestController over Cooking's last orders.
	/// </summary>
	internal static int Count(QuestController.Objective _objective, int _extraInfo, params Cooking.Order[] _orders)
	{
		// Count builds its own QuestController and Cooking on a temporary object. The singletons
		// they may replace are saved and put back after DestroyImmediate.
		QuestController questsBefore = QuestController.instance;
		Cooking cookingBefore = Cooking.instance;
		var go = new GameObject("quests");
		try
		{
			QuestController quests = go.AddComponent<QuestController>();
			Cooking cooking = go.AddComponent<Cooking>();
			quests.mediumDailies = new QuestController.DailyQuestTemplate[1];
			quests.activeQuests = new[] { Quest(_objective, _extraInfo), Quest(QuestController.Objective.Order, -1), Quest(QuestController.Objective.Order, -1) };
			cooking.GetLastOrders().AddRange(_orders);

			// Only the first slot's progress is returned; the two Order quests only fill the other
			// slots.
			quests.EvaluateQuests(0, 0, _objective);
			return quests.activeQuests[0].progress.content;
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
			QuestController.instance = questsBefore;
			Cooking.instance = cookingBefore;
		}
	}

	// A finished order with shake i's colours, in the order Cooking fills them, counts once for the
	// Color quest of shake i.
	[Theory]
	[MemberData(nameof(Shakes))]
	public void TheColorQuestOfAShakeCountsAnOrderOfItsColours(int _shake)
	{
		// The shake's colours fill color1 to color4 in order, and the unused ones are -1.
		List<int> colors = Cooking.milestonesShake[_shake];
		Assert.Equal(1, Count(QuestController.Objective.Color, _shake, new Cooking.Order
		{
			finished = true,
			color1 = colors.Count > 0 ? colors[0] : -1,
			color2 = colors.Count > 1 ? colors[1] : -1,
			color3 = colors.Count > 2 ? colors[2] : -1,
			color4 = colors.Count > 3 ? colors[3] : -1,
		}));
	}
}
