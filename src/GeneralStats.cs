/*
 * Holds the player's saved progress as static Pref fields, along with fixed balancing tables, and
 * applies changes to them. LoadPrefs must run once before anything else here. It builds each Pref
 * and registers most of them with SaveCentral, either directly or under a PrefParent group, and
 * wires the quest, achievement, tutorial and chef objects to their Prefs. AddCoins and
 * AddHardCoins report to StaticAnalytics and raise both the balance and its running total, and
 * AddCoins also clears GameControl.upgradeNotified when an upgrade becomes newly affordable.
 * UpdateData reads the claimed tutorial quests and turns each matching quest id into an ingredient
 * or shake unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class GeneralStats {
	/// <summary>
	/// coins is the balance that AddCoins compares with upgrade prices, and totalCoins receives the
	/// same additions.
	/// </summary>
	public static PrefInt coins;
	public static PrefInt totalCoins;
	public static PrefInt hardCoins;
	public static PrefInt totalHardCoins;
	public static PrefInt gameRecord;
	public static PrefInt happyClientsRecord;
	public static PrefInt servedClientsRecord;
	public static PrefInt coinsRecord;
	public static PrefInt onFireRecord;
	public static PrefInt hardCoinsRecord;

	public static PrefInt normalQuestProgressionIndex;
	public static PrefInt normalQuestCycle;

	public static PrefInt	actualScenario;
	public static PrefBoolArray unlockedRestaurants;
	public static PrefIntArray chefsState; //0LOCKED,1AVAILABLE,2PREMIUM1,3PREMIUM2,4PREMIUM3,5PREMIUM4,6CLAIMED
	public static PrefIntArray chefsProgression;
	public static PrefIntArray chefsEquipped;
	/// <summary>
	/// Filled by LoadPrefs with one Chef per character and null until then.
	/// </summary>
	public static Chef[] chefs;
	/// <summary>
	/// Each upgrade level indexes the upgrade tables below, and AddCoins reads level + 1 to find
	/// the next price.
	/// </summary>
	public static PrefInt timeUpgradeLvl;
	public static PrefInt tipsUpgradeLvl;
	public static PrefInt gemsUpgradeLvl;

	public static PrefIntArray skinsEquipped;
	public static PrefBoolArray skinsUnlocked;
	public static PrefBoolArray newSkinsUnlocked;

	public static PrefLong lastSessionDay;
	public static PrefLong lastSessionDaySpecialEvent;
	public static PrefInt lastMonthSpecialEvent;
	public static PrefInt specialEventProgression;
	public static PrefBool packAAvailable;
	public static PrefBool packBAvailable;
	public static PrefBool chestClaimed;
	public static PrefInt packBselected;

	public static PrefInt ordersCompleted;
	public static PrefInt claimedChests;
	public static PrefBool dailyShareGemClaimed;
	public static PrefInt questsRestartCycle;
	public static PrefInt timesQuestsRestarted;
	public static PrefBool questsVideoRestartAvailable;

	public static PrefBool wasTwitterLiked;
	public static PrefBool wasYoutubeLiked;
	public static PrefBool wasFacebookLiked;
	public static PrefBool wasInstagramLiked;
	public static PrefBool wasRateMade;
	public static PrefBool showRateUs;
	public static PrefBool rateUsShowed;

	public static PrefBoolArray firstScenarioGame;
	public static PrefBoolArray firstScenarioOpen;
	public static PrefBool firstGameDone;
	public static PrefBool wasHopInstalled;
	public static PrefBool wasSailorInstalled;

	/// <summary>
	/// One price per restaurant. Its length of 10 also sizes unlockedZoneIngredients, zonesLevel
	/// and zonesActualXP in LoadPrefs, and it matches Restaurant.Max.
	/// </summary>
	public static int[] scenarioPrices = new int[] { 0, 15, 25, 40, 50, 60, 75, 90, 100, 120 };

	public static PrefInt totalRecord;
	public static PrefInt record;
	public static PrefInt sub_record;
	public static PrefInt storeSkin;

	/// <summary>
	/// Twenty-five entries, the same count as alternatePrizes and gemPrize below.
	/// </summary>
	public static int[] lvlXP = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 200, 200, 200, 200 };
	/// <summary>
	/// One PrefIntArray per restaurant, each holding seven ingredient flags; UpdateData indexes it
	/// as [restaurant].prefs[ingredient].
	/// </summary>
	public static PrefIntArray[] unlockedZoneIngredients;
	public static PrefIntArray unlockedShakeState;

	public static PrefIntArray zonesLevel;
	public static PrefIntArray zonesActualXP;

	public static int[] alternatePrizes = new int[] { 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 3, 75, 75, 75, 5, 100, 100, 100, 5, 150, 150, 150, 10, 250, 250 };
	/// <summary>
	/// Lines up index by index with alternatePrizes: true only at indices 10, 14, 18 and 22, the
	/// same positions where alternatePrizes drops to 3, 5, 5 and 10.
	/// </summary>
	public static bool[] gemPrize = new bool[] { false, false, false, false, false, false, false, false, false, false, true, false, false, false, true, false, false, false, true, false, false, false, true, false, false };
	/// <summary>
	/// Each upgrade uses a pair of tables indexed by level: the effect at level n and the coin
	/// price of reaching level n, with level 0 free. Time and tips top out at level 15 and gems at
	/// level 10, the last index of each array.
	/// </summary>
	public static int[] timeUpgrades = new int[] { 0, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 };
	public static int[] timeUpgradesPrice = new int[] { 0, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 20000 };
	public static int[] tipsUpgrades = new int[] { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 70, 80, 90, 100 };
	public static int[] tipsUpgradesPrice = new int[] { 0, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 10000, 15000, 20000, 25000, 50000, 75000 };
	public static int[] gemsUpgrades = new int[] { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 6 };
	public static int[] gemsUpgradesPrice = new int[] { 0, 2500, 5000, 10000, 15000, 20000, 25000, 30000, 40000, 50000, 75000 };

	/// <summary>
	/// Adds _qty to the balance and the lifetime total, and resets GameControl.upgradeNotified if
	/// this gain makes the next level of any of the three upgrades affordable when it was not
	/// before.
	/// </summary>
	public static void AddCoins(int _qty) {
		bool[] wasAffordable = new bool[]{ false, false, false};
		// Snapshot of affordability before the gain. The length check skips an upgrade already at
		// its top level, where lvl + 1 would run past the price table.
		if(timeUpgradeLvl.content + 1 < timeUpgradesPrice.Length && timeUpgradesPrice[timeUpgradeLvl.content + 1] <= coins.content)
			wasAffordable[0] = true;
		if(tipsUpgradeLvl.content + 1 < tipsUpgradesPrice.Length && tipsUpgradesPrice[tipsUpgradeLvl.content + 1] <= coins.content)
			wasAffordable[1] = true;
		if(gemsUpgradeLvl.content + 1 < gemsUpgradesPrice.Length && gemsUpgradesPrice[gemsUpgradeLvl.content + 1] <= coins.content)
			wasAffordable[2] = true;
		
		StaticAnalytics.AddCoins(_qty);
		coins.Add(_qty);
		totalCoins.Add(_qty);
		// Example: timeUpgradeLvl 2, coins 1400, _qty 200. The next price, timeUpgradesPrice[3],
		// is 1500; it was unaffordable before and is affordable at 1600, so the flag is cleared.
		// An upgrade that was already affordable, or a negative _qty, leaves the flag alone.
		if(timeUpgradeLvl.content + 1 < timeUpgradesPrice.Length && timeUpgradesPrice[timeUpgradeLvl.content + 1] <= coins.content && wasAffordable[0] == false)
			GameControl.upgradeNotified = false;
		if(tipsUpgradeLvl.content + 1 < tipsUpgradesPrice.Length && tipsUpgradesPrice[tipsUpgradeLvl.content + 1] <= coins.content && wasAffordable[1] == false)
			GameControl.upgradeNotified = false;
		if(gemsUpgradeLvl.content + 1 < gemsUpgradesPrice.Length && gemsUpgradesPrice[gemsUpgradeLvl.content + 1] <= coins.content && wasAffordable[2] == false)
			GameControl.upgradeNotified = false;
	}

	/// <summary>
	/// Same bookkeeping as AddCoins, for hard coins and without the upgrade check.
	/// </summary>
	public static void AddHardCoins(int _qty) {
		StaticAnalytics.AddHard(_qty);
		hardCoins.Add(_qty);
		totalHardCoins.Add(_qty);
	}

	/// <summary>
	/// Chef indices are laid out in blocks of this size per restaurant; see GetChef and
	/// maxRestaurants.
	/// </summary>
	public const int chefsPerRestaurant = 4;
	public enum Restaurant { Max = 10 } // how many restaurants there are (scenarioPrices.Length)

	/// <summary>
	/// Integer division of the character count by chefsPerRestaurant, so 40 characters give 10.
	/// This needs GameControl.instance to exist, and it sizes several per-restaurant arrays in
	/// LoadPrefs.
	/// </summary>
	public static int maxRestaurants { get { return GameControl.instance.characterPrefs.Length / chefsPerRestaurant; } }

	/// <summary>
	/// Sums every chef's progress content. chefs is only filled by LoadPrefs, so calling this
	/// earlier throws on the null array.
	/// </summary>
	public static int TotalOrders() {
		int count = 0;
		foreach(Chef c in chefs) {
			count += c.progress.content;
		}
		return count;
	}

	/// <summary>
	/// Order matters here: GameControl.instance, QuestController.instance and
	/// QuestController.achievements must already be set up, and chefsProgression and chefsState
	/// must exist before the Chef objects are built from them.
	/// </summary>
	public static void LoadPrefs() {
		// Registered without keeping a reference in this class.
		SaveCentral.AddPref(new PrefBool("noads", Pref.MergeType.Greater, false, true));
		// Merge types differ per value: most counters and unlocks use Greater,
		// normalQuestProgressionIndex uses Local, actualScenario and storeSkin use Lower, the
		// equipped arrays use UploadChanges and chefsProgression uses Incremental.
		record = new PrefInt("record", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(record);
		sub_record = new PrefInt("sub_record", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(sub_record);
		coins = new PrefInt("coins", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(coins);
		hardCoins = new PrefInt("hardCoins", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(hardCoins);
		totalCoins = new PrefInt("totalCoins", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(totalCoins);
		totalHardCoins = new PrefInt("totalHardCoins", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(totalHardCoins);
		gameRecord = new PrefInt("gameRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(gameRecord);

		packBselected = new PrefInt("packBselected", Pref.MergeType.Greater, -1, true);
		SaveCentral.AddPref(packBselected);

		totalRecord = new PrefInt("totalRecord", Pref.MergeType.Greater, 0, true);//Máximo de tippy ganho numa corrida.
		SaveCentral.AddPref(totalRecord);

		normalQuestProgressionIndex = new PrefInt("normalQuestProgressionIndex", Pref.MergeType.Local, 0, true);
		SaveCentral.AddPref(normalQuestProgressionIndex);
		normalQuestCycle = new PrefInt("normalQuestCycle", Pref.MergeType.Greater, 1, true);
		SaveCentral.AddPref(normalQuestCycle);

		actualScenario = new PrefInt("actualScenaario", Pref.MergeType.Lower, 0, true);
		SaveCentral.AddPref(actualScenario);

		timeUpgradeLvl = new PrefInt("timeUpgradeLvl", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(timeUpgradeLvl);
		tipsUpgradeLvl = new PrefInt("tipsUpgradeLvl", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(tipsUpgradeLvl);
		gemsUpgradeLvl = new PrefInt("gemsUpgradeLvl", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(gemsUpgradeLvl);

		storeSkin = new PrefInt("storeSkin", Pref.MergeType.Lower, -1, true);
		SaveCentral.AddPref(storeSkin);
		// One equipped skin per restaurant (-1: none); 55 skins, the monthly event's run to 54.
		skinsEquipped = new PrefIntArray("skinsEquipped", Pref.MergeType.UploadChanges, -1, maxRestaurants, true);
		SaveCentral.AddPref(skinsEquipped);
		// skinsUnlocked and newSkinsUnlocked are fixed at 55 entries rather than tied to
		// maxRestaurants.
		skinsUnlocked = new PrefBoolArray("skinsUnlocked", Pref.MergeType.Greater, false, 55, true);
		SaveCentral.AddPref(skinsUnlocked);
		newSkinsUnlocked = new PrefBoolArray("newSkinsUnlocked", Pref.MergeType.Local, false, 55, true);
		SaveCentral.AddPref(newSkinsUnlocked);

		unlockedRestaurants = new PrefBoolArray("unlockedCharacters", Pref.MergeType.Greater, false, maxRestaurants, true);
		SaveCentral.AddPref(unlockedRestaurants);

		chefsEquipped = new PrefIntArray("chefsEquipped", Pref.MergeType.UploadChanges, 0, maxRestaurants, true);
		SaveCentral.AddPref(chefsEquipped);
		
		// These per-chef arrays are sized by the full character count, while the equipped arrays
		// above hold one entry per restaurant.
		chefsProgression = new PrefIntArray("chefProgression", Pref.MergeType.Incremental, 0, GameControl.instance.characterPrefs.Length, true);
		SaveCentral.AddPref(chefsProgression);

		chefsState = new PrefIntArray("chefsState", Pref.MergeType.Greater, 0, GameControl.instance.characterPrefs.Length, true);
		SaveCentral.AddPref(chefsState);

		// One Chef per character, each built from the matching entries of chefsProgression and
		// chefsState.
		chefs = new Chef[GameControl.instance.characterPrefs.Length];

		// Forty default maxima, one per chef index and grouped four to a restaurant. Each is
		// passed as the fallback to ServerConfigs.GetVar under the key chefMax_ followed by the
		// index.
		int[] defaultChefMaxValues = new int[] { 0, 200, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900,
		0, 300, 600, 900, 0, 300, 600, 900, 0, 300, 600, 900};
		for(int i = 0; i < GameControl.instance.characterPrefs.Length; i++) {
			chefs[i] = new Chef(chefsProgression.prefs[i], ServerConfigs.GetVar("chefMax_" + i, defaultChefMaxValues[i]), i, chefsState.prefs[i]);
		}

		happyClientsRecord = new PrefInt("happyClientsRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(happyClientsRecord);
		servedClientsRecord = new PrefInt("servedClientsRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(servedClientsRecord);
		coinsRecord = new PrefInt("coinsRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(coinsRecord);
		onFireRecord = new PrefInt("onFireRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(onFireRecord);
		hardCoinsRecord = new PrefInt("hardCoinsRecord", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(hardCoinsRecord);
		claimedChests = new PrefInt("claimedChests", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(claimedChests);
		lastSessionDay = new PrefLong("lastSessionDay", Pref.MergeType.Greater, -1, true);
		SaveCentral.AddPref(lastSessionDay);
		lastSessionDaySpecialEvent = new PrefLong("lastSessionDaySpecialEvent", Pref.MergeType.Greater, -1, true);
		SaveCentral.AddPref(lastSessionDaySpecialEvent);
		lastMonthSpecialEvent = new PrefInt("lastMonthSpecialEvent", Pref.MergeType.Greater, -1, true);
		SaveCentral.AddPref(lastMonthSpecialEvent);
		specialEventProgression = new PrefInt("specialEventProgression", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(specialEventProgression);
		// The pack and video-restart availability flags default to true, and the claim flags
		// default to false.
		packAAvailable = new PrefBool("packAAvailable", Pref.MergeType.Greater, true, true);
		SaveCentral.AddPref(packAAvailable);
		packBAvailable = new PrefBool("packBAvailable", Pref.MergeType.Greater, true, true);
		SaveCentral.AddPref(packBAvailable);
		dailyShareGemClaimed = new PrefBool("dailyShareGemClaimed", Pref.MergeType.Greater, false, true);
		SaveCentral.AddPref(dailyShareGemClaimed);
		chestClaimed = new PrefBool("chestClaimed", Pref.MergeType.Greater, false, true);
		SaveCentral.AddPref(chestClaimed);
		questsVideoRestartAvailable = new PrefBool("questsVideoRestartAvailable", Pref.MergeType.Greater, true, true);
		SaveCentral.AddPref(questsVideoRestartAvailable);

		firstGameDone = new PrefBool("firstGame", Pref.MergeType.Greater, false, true);
		SaveCentral.AddPref(firstGameDone);
		wasHopInstalled = new PrefBool("wasHopInstalled", Pref.MergeType.Greater, false, true);
		SaveCentral.AddPref(wasHopInstalled);
		wasSailorInstalled = new PrefBool("wasSailorInstalled", Pref.MergeType.Greater, false, true);
		SaveCentral.AddPref(wasSailorInstalled);

		ordersCompleted = new PrefInt("ordersCompleted", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(ordersCompleted);
		questsRestartCycle = new PrefInt("questsRestartCycle", Pref.MergeType.Greater, 0, true);
		SaveCentral.AddPref(questsRestartCycle);
		timesQuestsRestarted = new PrefInt("timesQuestsRestarted", Pref.MergeType.Greater, 0, true); 
		SaveCentral.AddPref(timesQuestsRestarted);
		// These social and rate-prompt flags, and the two arrays after them, are built with false
		// as the final argument and are not passed to SaveCentral.AddPref here, unlike the values
		// above.
		wasFacebookLiked = new PrefBool("wasFacebookLiked", Pref.MergeType.Local, false, false);
		wasTwitterLiked = new PrefBool("wasTwitterLiked", Pref.MergeType.Local, false, false);
		wasYoutubeLiked = new PrefBool("wasYoutubeLiked", Pref.MergeType.Local, false, false);
		wasInstagramLiked = new PrefBool("wasInstagramLiked", Pref.MergeType.Local, false, false);
		wasRateMade = new PrefBool("wasRateMade", Pref.MergeType.Local, false, false);
		showRateUs = new PrefBool("showRateUs", Pref.MergeType.Local, true, false);
		rateUsShowed = new PrefBool("rateUsShowed", Pref.MergeType.Local, false, false);

		firstScenarioGame = new PrefBoolArray("firstScenarioGame", Pref.MergeType.Local,  false, maxRestaurants, false);
		firstScenarioOpen = new PrefBoolArray("firstScenarioOpen", Pref.MergeType.Local, true, maxRestaurants, false);

		// Active quests are stored as a group: a PrefParent added to SaveCentral that holds a
		// version entry and one child parent per slot.
		PrefParent questsParent = new PrefParent("activeQuests", false, "", false);
		SaveCentral.AddPref(questsParent);

		// The version entry takes the parent's key as an extra argument and is registered after
		// its -1 default check. The achievement, tutorial and ingredient groups below repeat the
		// same pattern.
		PrefInt questsVersion = new PrefInt("s", Pref.MergeType.Greater, -1, true, questsParent.key);
		//Start with 1 for quests that were present from the start
		if(questsVersion.content == -1)
			questsVersion.SetValue(1, false);
		questsParent.Register(questsVersion);

		// Three fixed slots named 0, 1 and 2, so QuestController.instance.activeQuests must have
		// room for at least three entries.
		for(int i = 0; i < 3; i++) {
			PrefParent tmpParent = new PrefParent(i.ToString(), false, "", false);
			questsParent.Register(tmpParent);

			// Each slot's Prefs are created unregistered and then registered under the slot's
			// parent "0", "1" or "2".
			PrefInt tmpIndex = new PrefInt("index", Pref.MergeType.Local, -1, false);
			// Each slot gets a new QuestInstance whose fields are set to the Prefs that the slot's
			// parent registers below.
			QuestController.instance.activeQuests[i] = new QuestController.QuestInstance();
			QuestController.instance.activeQuests[i].index = tmpIndex;

			PrefBool tmpReadyToChange = new PrefBool("readyToChange", Pref.MergeType.Lower, true, false);
			QuestController.instance.activeQuests[i].readyToChange = tmpReadyToChange;
			PrefInt tmpProgress = new PrefInt("progress", Pref.MergeType.Greater, 0, false);
			QuestController.instance.activeQuests[i].progress = tmpProgress;
			PrefInt tmpQuestAttempts = new PrefInt("questAttempts", Pref.MergeType.Greater, 0, false);
			QuestController.instance.activeQuests[i].questAttempts = tmpQuestAttempts;
			PrefBool tmpClaimed = new PrefBool("claimed", Pref.MergeType.Greater, false, false);
			QuestController.instance.activeQuests[i].claimed = tmpClaimed;
			PrefInt tmpExtra = new PrefInt("extraInfo", Pref.MergeType.Local, -1, false);
			QuestController.instance.activeQuests[i].extraInfo = tmpExtra;

			tmpParent.Register(tmpIndex);
			tmpParent.Register(tmpProgress);
			tmpParent.Register(tmpQuestAttempts);
			tmpParent.Register(tmpClaimed);
			tmpParent.Register(tmpExtra);
			tmpParent.Register(tmpReadyToChange);
		}

		PrefParent achievementsParent = new PrefParent("achievements", false, "", false);
		SaveCentral.AddPref(achievementsParent);

		PrefInt achVersion = new PrefInt("s", Pref.MergeType.Greater, -1, true, achievementsParent.key);
		//Start with 1 for achievements that were present from the start
		if(achVersion.content == -1)
			achVersion.SetValue(1, false);
		achievementsParent.Register(achVersion);

		for(int i = 0; i < QuestController.achievements.Count; i++) {
			// Each achievement's group is keyed by its id rather than its list position, and pos
			// stores the position separately.
			PrefParent tmpParent = new PrefParent("achievement_" + QuestController.achievements[i].id, false, "", false);
			achievementsParent.Register(tmpParent);

			PrefInt tmpProgression = new PrefInt("progress", Pref.MergeType.Greater, 0, false);
			QuestController.achievements[i].progression = tmpProgression;
			PrefInt tmpClaimed = new PrefInt("claimedStatus", Pref.MergeType.Greater, 0, false);
			QuestController.achievements[i].claimedStatus = tmpClaimed;
			tmpParent.Register(tmpProgression);
			tmpParent.Register(tmpClaimed);

			QuestController.achievements[i].pos = i;
		}

		PrefParent tutorialNewQuestsParent = new PrefParent("tutorialQuests", false, "", false);
		SaveCentral.AddPref(tutorialNewQuestsParent);

		PrefInt version = new PrefInt("s", Pref.MergeType.Greater, -1, true, tutorialNewQuestsParent.key);
		if(version.content == -1)
			version.SetValue(1, false);
		tutorialNewQuestsParent.Register(version);

		// Tutorial quests have no per-quest parent. Their four Prefs sit directly under
		// tutorialQuests, with the quest id in each key to keep the names distinct.
		for(int i = 0; i < QuestController.instance.questsTutorial.Length; i++) {
			PrefBool tmpClaimed = new PrefBool("tutorialQuests_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, false, false);
			QuestController.instance.questsTutorial[i].claimed = tmpClaimed;

			tutorialNewQuestsParent.Register(tmpClaimed);

			PrefInt Progress = new PrefInt("tutorialQuestsProgress_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].progress = Progress;
			tutorialNewQuestsParent.Register(Progress);

			PrefInt QuestAttempts = new PrefInt("tutorialQuestsQuestAttempts_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].questAttempts = QuestAttempts;
			tutorialNewQuestsParent.Register(QuestAttempts);


			PrefInt prize = new PrefInt("tutorialQuestsPrize_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].prize = prize;
			tutorialNewQuestsParent.Register(prize);
		}

		PrefParent unlockedZoneIngredientsParent = new PrefParent("unlockedZoneIngredientsPref", false, "", false);
		SaveCentral.AddPref(unlockedZoneIngredientsParent);

		PrefInt zoneIngredientsVersion = new PrefInt("s", Pref.MergeType.Greater, -1, true, unlockedZoneIngredientsParent.key);
		if(zoneIngredientsVersion.content == -1)
			zoneIngredientsVersion.SetValue(1, false);
		unlockedZoneIngredientsParent.Register(zoneIngredientsVersion);
		
		// One array per restaurant, all grouped under unlockedZoneIngredientsPref.
		unlockedZoneIngredients = new PrefIntArray[scenarioPrices.Length];
		for(int i = 0; i < unlockedZoneIngredients.Length; i++) {
			//0 = locked, 1 = unlocked.
			unlockedZoneIngredients[i] = new PrefIntArray("unlockedZoneIngredients_" + i, Pref.MergeType.Greater, 0, 7, false);
			unlockedZoneIngredientsParent.Register(unlockedZoneIngredients[i]);
		}

		//0 = locked, 1 = unlocked.
		unlockedShakeState = new PrefIntArray("unlockedShakeState", Pref.MergeType.Greater, 0, 14, true);
		SaveCentral.AddPref(unlockedShakeState);

		//actualLvl de cada zona.
		zonesLevel = new PrefIntArray("zonesLevel", Pref.MergeType.Greater, 0, scenarioPrices.Length, true);
		SaveCentral.AddPref(zonesLevel);

		zonesActualXP = new PrefIntArray("zonesActualXP", Pref.MergeType.Greater, 0, scenarioPrices.Length, true);
		SaveCentral.AddPref(zonesActualXP);
	}

	/// <summary>
	/// Maps a restaurant to a global chef index: the restaurant times chefsPerRestaurant, plus the
	/// equipped slot. Example: restaurant 2 with slot 3 equipped gives 2 * 4 + 3 = 11.
	/// </summary>
	public static int GetChef(int _restaurant) {
		return _restaurant * chefsPerRestaurant + chefsEquipped.prefs[_restaurant].content;
	}

	/// <summary>
	/// Re-derives unlocks from claimed tutorial quests by first collecting the ids of claimed
	/// quests, then setting the mapped flag to 1 for each. Since it only ever writes 1, calling it
	/// again repeats the same writes. Ids without a case, such as 52 to 55 and 57, change nothing.
	/// LoadPrefs must have run first.
	/// </summary>
	public static void UpdateData() {
		List<int> completedQuests = new List<int>();
		for(int i = 0; i < QuestController.instance.questsTutorial.Length; i++) {
			if(QuestController.instance.questsTutorial[i].claimed.content) {
				completedQuests.Add(QuestController.instance.questsTutorial[i].id);
			}
		}
		for(int i = 0; i < completedQuests.Count; i++) {
			// Example: a claimed quest with id 24 sets entry 0 of restaurant 1's ingredient array.
			switch(completedQuests[i]) {
				case 4:
					GeneralStats.unlockedZoneIngredients[0].prefs[0].SetValue(1, false);//0 = Pudim
					break;
				case 5:
					GeneralStats.unlockedZoneIngredients[0].prefs[1].SetValue(1, false);//1 = Tapioquinha
					break;
				case 6:
					GeneralStats.unlockedShakeState.prefs[1].SetValue(1, false);//1 = Mexe Degrade Floresta
					break;
				case 7:
					GeneralStats.unlockedShakeState.prefs[2].SetValue(1, false);//2 = Mexe Degrade Campo
					break;
				case 8:
					GeneralStats.unlockedShakeState.prefs[3].SetValue(1, false);//3 = Mexe Degrade Deserto
					break;
				case 9:
					GeneralStats.unlockedShakeState.prefs[4].SetValue(1, false);//4 = Mexe Degrade Neve
					break;
				case 10:
					GeneralStats.unlockedZoneIngredients[0].prefs[2].SetValue(1, false);//2 = Batata
					break;
				case 11:
					GeneralStats.unlockedShakeState.prefs[13].SetValue(1, false);//13 = Mexe Floresta INVERSO
					break;
				case 12:
					GeneralStats.unlockedZoneIngredients[0].prefs[5].SetValue(1, false);//5 = Pizza
					break;
				case 13:
					GeneralStats.unlockedZoneIngredients[0].prefs[3].SetValue(1, false);//3 = Espaguete
					break;
				case 14:
					GeneralStats.unlockedShakeState.prefs[12].SetValue(1, false);//12 = Mexe Neve INVERSO
					break;
				case 15:
					GeneralStats.unlockedZoneIngredients[0].prefs[6].SetValue(1, false);//6 = Omelete
					break;
				case 16:
					GeneralStats.unlockedZoneIngredients[0].prefs[4].SetValue(1, false);//4 = Mix de Legumes
					break;
				// Ids 17 to 23 each set shake slot 0 alongside their own slot, and id 56 below
				// sets slot 0 alone.
				case 17:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[5].SetValue(1, false);//5 = Mexe Floresta
					break;
				case 18:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[6].SetValue(1, false);//6 = Mexe Campo
					break;
				case 19:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[7].SetValue(1, false);//7 = Mexe Deserto
					break;
				case 20:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[8].SetValue(1, false);//8 = Mexe Neve
					break;
				case 21:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[9].SetValue(1, false);//9 = Mexe Campo INVERSO
					break;
				case 22:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[10].SetValue(1, false);//10 = Mexe Deserto INVERSO
					break;
				case 23:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);//NORMAL
					GeneralStats.unlockedShakeState.prefs[11].SetValue(1, false);//11 = Mexe Floresta INVERSO
					break;
				case 24:
					GeneralStats.unlockedZoneIngredients[1].prefs[0].SetValue(1, false);//0 = Maçã
					break;
				case 25:
					GeneralStats.unlockedZoneIngredients[1].prefs[1].SetValue(1, false);//1 = Bolo de Caramelo
					break;
				case 26:
					GeneralStats.unlockedZoneIngredients[1].prefs[2].SetValue(1, false);//2 = Geladinho
					break;
				case 27:
					GeneralStats.unlockedZoneIngredients[1].prefs[5].SetValue(1, false);//5 = Churros
					break;
				case 28:
					GeneralStats.unlockedZoneIngredients[1].prefs[3].SetValue(1, false);//3 = Pastel
					break;
				case 29:
					GeneralStats.unlockedZoneIngredients[1].prefs[6].SetValue(1, false);//6 = Tortinha de Frutas
					break;
				case 30:
					GeneralStats.unlockedZoneIngredients[1].prefs[4].SetValue(1, false);//4 = Pão de Mel
					break;
				case 31:
					GeneralStats.unlockedZoneIngredients[2].prefs[0].SetValue(1, false);//0 = Brie
					break;
				case 32:
					GeneralStats.unlockedZoneIngredients[2].prefs[1].SetValue(1, false);//1 = Queijo Canastra
					break;
				case 33:
					GeneralStats.unlockedZoneIngredients[2].prefs[2].SetValue(1, false);//2 = Coalho Assado
					break;
				case 34:
					GeneralStats.unlockedZoneIngredients[2].prefs[5].SetValue(1, false);//5 = Creme de Alho
					break;
				case 35:
					GeneralStats.unlockedZoneIngredients[2].prefs[3].SetValue(1, false);//3 = Requeijão
					break;
				case 36:
					GeneralStats.unlockedZoneIngredients[2].prefs[6].SetValue(1, false);//6 = Nuvem
					break;
				case 37:
					GeneralStats.unlockedZoneIngredients[2].prefs[4].SetValue(1, false);//4 = Pasta de Alho
					break;
				case 38:
					GeneralStats.unlockedZoneIngredients[3].prefs[0].SetValue(1, false);//0 = Fatia de bacon
					break;
				case 39:
					GeneralStats.unlockedZoneIngredients[3].prefs[1].SetValue(1, false);//1 = Coxa de Frango
					break;
				case 40:
					GeneralStats.unlockedZoneIngredients[3].prefs[2].SetValue(1, false);//2 = Lingüiça
					break;
				case 41:
					GeneralStats.unlockedZoneIngredients[3].prefs[5].SetValue(1, false);//5 = Cupim
					break;
				case 42:
					GeneralStats.unlockedZoneIngredients[3].prefs[3].SetValue(1, false);//3 = Bife
					break;
				case 43:
					GeneralStats.unlockedZoneIngredients[3].prefs[6].SetValue(1, false);//6 = Costelinha
					break;
				case 44:
					GeneralStats.unlockedZoneIngredients[3].prefs[4].SetValue(1, false);//4 = Filé
					break;
				case 45:
					GeneralStats.unlockedZoneIngredients[4].prefs[0].SetValue(1, false);//0 = Limão Siciliano
					break;
				case 46:
					GeneralStats.unlockedZoneIngredients[4].prefs[1].SetValue(1, false);//1 = Água de Coco
					break;
				case 47:
					GeneralStats.unlockedZoneIngredients[4].prefs[2].SetValue(1, false);//2 = Axé
					break;
				case 48:
					GeneralStats.unlockedZoneIngredients[4].prefs[5].SetValue(1, false);//5 = Vinho Quente de Frutas
					break;
				case 49:
					GeneralStats.unlockedZoneIngredients[4].prefs[3].SetValue(1, false);//3 = Calda de Chocolate
					break;
				case 50:
					GeneralStats.unlockedZoneIngredients[4].prefs[6].SetValue(1, false);//6 = Vinho Quente de Uva
					break;
				case 51:
					GeneralStats.unlockedZoneIngredients[4].prefs[4].SetValue(1, false);//4 = Leite de Coco
					break;
				case 56:
					GeneralStats.unlockedShakeState.prefs[0].SetValue(1, false);
					break;
				case 58:
					GeneralStats.unlockedZoneIngredients[5].prefs[0].SetValue(1, false);//0 = Abacaxi
					break;
				case 59:
					GeneralStats.unlockedZoneIngredients[5].prefs[1].SetValue(1, false);//1 = Pão de queijo
					break;
				case 60:
					GeneralStats.unlockedZoneIngredients[5].prefs[2].SetValue(1, false);//2 = Coalhada
					break;
				case 61:
					GeneralStats.unlockedZoneIngredients[5].prefs[5].SetValue(1, false);//5 = Queijo Parmesão
					break;
				case 62:
					GeneralStats.unlockedZoneIngredients[5].prefs[3].SetValue(1, false);//3 = Queijo Mozarella
					break;
				case 63:
					GeneralStats.unlockedZoneIngredients[5].prefs[6].SetValue(1, false);//6 = Queijo Ralado
					break;
				case 64:
					GeneralStats.unlockedZoneIngredients[5].prefs[4].SetValue(1, false);//4 = Ricota
					break;
			}
		}
	}
}
