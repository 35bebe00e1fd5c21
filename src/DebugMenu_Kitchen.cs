/*
 * Adds a "KITCHEN" debug section whose Draw shows cheat buttons that write straight to saved game
 * stats. They cover coins, ingredient, shake and skin unlocks, chef progress, and quest and
 * achievement completion. x and y are passed by ref to every Button call, so whatever position one
 * call leaves in them is what the next button receives. After a change, most handlers refresh the
 * coin display or the quest panels so the UI matches the new values.
 */
using System;
using UnityEngine;

public class DebugMenu_Kitchen : Belnoren.DebugSection
{
	public DebugMenu_Kitchen() : base("KITCHEN", "kitchen")
	{
    }

    override public void Draw(float _y = 0, float _x = 0)
	{
		float x = _x;
		float y = _y;

		// Each button is a third of the screen width and a tenth of its height, so 1080x1920 gives
		// about 360 by 192 pixels.
		float buttonWidth = Screen.width * 0.3334f;
		float buttonHeight = Screen.height * 0.1f;

		if (Button(ref x, ref y, buttonWidth, buttonHeight, "COINS\n10000"))
		{
			GeneralStats.AddCoins(10000);
			// Refreshes the coin display, then re-runs achievement evaluation and redraws the
			// achievements panel so it reflects the new total.
			GameControl.instance.RefreshCoins();
			QuestController.instance.EvaluateAchievements();
			QuestController.instance.RefreshAchievementsPanel(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "HARD COINS\n10000"))
		{
			GeneralStats.AddHardCoins(10000);
			GameControl.instance.RefreshCoins();
			QuestController.instance.EvaluateAchievements();
			QuestController.instance.RefreshAchievementsPanel(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "UnlockIngredients"))
		{
			// Sets every ingredient pref in every zone to 1, then every shake-state pref.
			for (int i = 0; i < GeneralStats.unlockedZoneIngredients.Length; i++)
			{
				for (int j = 0; j < GeneralStats.unlockedZoneIngredients[i].prefs.Length; j++)
				{
					GeneralStats.unlockedZoneIngredients[i].prefs[j].SetValue(1);
				}
			}
			for (int j = 0; j < GeneralStats.unlockedShakeState.prefs.Length; j++)
			{
				GeneralStats.unlockedShakeState.prefs[j].SetValue(1);
			}

			QuestController.instance.EvaluateAchievements();
			QuestController.instance.RefreshAchievementsPanel(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Share"))
		{
			AlternateShare.instance.PrepareForSkin(0, null, true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Unlock Skins"))
        {
			for (int i = 0; i < GeneralStats.skinsUnlocked.prefs.Length; i++)
            {
				GeneralStats.skinsUnlocked.prefs[i].SetValue(true);
            }
        }
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Unlock Clients"))
		{
			for (int i = 0; i < GeneralStats.chefs.Length; i++)
			{
				// Each chef's progress is set to that chef's own MaxProgress.
				GeneralStats.chefs[i].SetProgress(GeneralStats.chefs[i].MaxProgress());
			}
		}
		// Draws one button per chef slot of the current restaurant.
		for (int i = 0; i < GeneralStats.chefsPerRestaurant; i++)
		{
			if (Button(ref x, ref y, buttonWidth, buttonHeight, "Chef " + i.ToString()))
			{
				int index = i;
				// Chefs are kept in one flat array grouped by restaurant. With 3 chefs per
				// restaurant, scenario 2 and button 1 map to index 2*3+1 = 7.
				int chefIndex = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + index;
				// The number window is bounded from 0 to int.MaxValue and starts at the chef's
				// current progress. The callback captures chefIndex, a local declared inside the
				// loop body, so it writes to the chef chosen here even when it runs later.
				Belnoren.DebugMenu.StartNumberWindow(0, int.MaxValue, GeneralStats.chefs[chefIndex].Progress(), (int newProrgess) =>
				{
					GeneralStats.chefs[chefIndex].SetProgress(newProrgess);
				});
			}
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "ResetQuests"))
		{
			QuestController.SetNewStartTimeAndCheckIfMustUpdateQuests(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "CompleteQuests"))
		{
			// Only active quests 0 to 2 are touched, each set to 9999.
			QuestController.instance.activeQuests[0].progress.SetValue(9999);
			QuestController.instance.activeQuests[1].progress.SetValue(9999);
			QuestController.instance.activeQuests[2].progress.SetValue(9999);
			QuestController.instance.RefreshMissionsPanel();
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Complete Bronzes"))
		{
			for (int i = 0; i < QuestController.achievements.Count; i++)
			{
				// claimedStatus 0 selects the bronze target qty[0]. Adding the gap brings
				// progression to exactly that target; for example, progression 4 and qty[0] 10
				// adds 6.
				if (QuestController.achievements[i].claimedStatus.content == 0)
                {
					QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[0] - QuestController.achievements[i].progression.content);
                }
			}
			QuestController.instance.RefreshAchievementsPanel(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Complete Silver"))
		{
			for (int i = 0; i < QuestController.achievements.Count; i++)
			{
				// Same as the bronze case, for achievements at claimedStatus 1 with qty[1] as the
				// target.
				if (QuestController.achievements[i].claimedStatus.content == 1)
				{
					QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[1] - QuestController.achievements[i].progression.content);
				}
			}
			QuestController.instance.RefreshAchievementsPanel(true);
		}
		if (Button(ref x, ref y, buttonWidth, buttonHeight, "Complete Gold"))
		{
			for (int i = 0; i < QuestController.achievements.Count; i++)
			{
				// Same again, for claimedStatus 2 with qty[2] as the target.
				if (QuestController.achievements[i].claimedStatus.content == 2)
				{
					QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[2] - QuestController.achievements[i].progression.content);
				}
			}
			QuestController.instance.RefreshAchievementsPanel(true);
		}

	}
}
