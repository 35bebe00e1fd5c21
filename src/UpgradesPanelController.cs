/*
 * Drives three upgrade panels from GeneralStats levels, value tables and price tables; index 0, 1
 * and 2 always mean time, tips and gems. Refresh shows or hides each panel's parts depending on
 * whether a next level exists, then rewrites the labels and price colors. Button buys the next
 * level when coins cover its price, spends the coins, refreshes the panels and the coin display,
 * and reports the new level to analytics; any other case opens the store.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpgradesPanelController : MonoBehaviour
{

    public static UpgradesPanelController instance;

    public NewUpgradePanel[] panels;

    /// <summary>
    /// One flag per panel, true when the next level exists and its price is at most the coin count.
    /// </summary>
    bool[] blink = new bool[3];

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            // Gives each panel its array position, so the order set in the inspector must match
            // time, tips, gems.
            panels[i].SetIndex(i);
        }
    }

    public void RefreshLocalizedTexts()
    {
        // At level 0 the label is shown alone; higher levels append the current value, in seconds
        // here and percent in the other two panels.
        panels[0].actualUpgradeInfo.text = Localization.GetText("upgrades_panel", 1) + ((GeneralStats.timeUpgradeLvl.content > 0) ? ": " + GeneralStats.timeUpgrades[GeneralStats.timeUpgradeLvl.content] + "s" : "");
        // Always reads the current level's value; Refresh shows this text only at the last level.
        panels[0].finalUpgradeInfo.text = Localization.GetText("upgrades_panel", 1) + ": " + GeneralStats.timeUpgrades[GeneralStats.timeUpgradeLvl.content] + "s";
        panels[0].lvl.text = Localization.GetText("upgrades_panel", 5) + " " + GeneralStats.timeUpgradeLvl.content;
       

        panels[1].actualUpgradeInfo.text = Localization.GetText("upgrades_panel", 2) + ((GeneralStats.tipsUpgradeLvl.content > 0) ? ": " + GeneralStats.tipsUpgrades[GeneralStats.tipsUpgradeLvl.content] + "%" : "");
        panels[1].finalUpgradeInfo.text = Localization.GetText("upgrades_panel", 2) + ": " + GeneralStats.tipsUpgrades[GeneralStats.tipsUpgradeLvl.content] + "%";
        panels[1].lvl.text = Localization.GetText("upgrades_panel", 5) + " " + GeneralStats.tipsUpgradeLvl.content;

        panels[2].actualUpgradeInfo.text = Localization.GetText("upgrades_panel", 3) + ((GeneralStats.gemsUpgradeLvl.content > 0) ? ": " + GeneralStats.gemsUpgrades[GeneralStats.gemsUpgradeLvl.content] + "%" : "");
        panels[2].finalUpgradeInfo.text = Localization.GetText("upgrades_panel", 3) + ": " + GeneralStats.gemsUpgrades[GeneralStats.gemsUpgradeLvl.content] + "%";
        panels[2].lvl.text = Localization.GetText("upgrades_panel", 5) + " " + GeneralStats.gemsUpgradeLvl.content;

    }

    public void Refresh()
    {
        //PRIMER PANEL
        bool max = GeneralStats.timeUpgradeLvl.content + 1 >= GeneralStats.timeUpgrades.Length;
        // max is true at the last table entry: with 4 entries, levels run 0 to 3 and max is true
        // at 3.
        panels[0].actualUpgradeInfo.enabled = !max;
        panels[0].button.SetActive(!max);
        panels[0].completed.enabled = max;
        // Past the end this shows 0, but the text is hidden then.
        panels[0].nextUpgradeInfo.text = "" + ((GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgrades.Length) ? GeneralStats.timeUpgrades[GeneralStats.timeUpgradeLvl.content + 1] : 0) + "s";
        panels[0].nextUpgradeInfo.enabled = !max;
        // The price table has its own length check, separate from the value table.
        panels[0].price.text = "" + ((GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgradesPrice.Length) ? GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1] : 0);
        
        // The bar fills in steps of level over entries minus one: with 5 entries, level 2 gives
        // 0.5 and level 4 gives 1.
        panels[0].progress.fillAmount = ((float)GeneralStats.timeUpgradeLvl.content / (GeneralStats.timeUpgrades.Length - 1));
        
        panels[0].progressBar.SetActive(!max);
       
        
        panels[0].tick.enabled = max;

        panels[0].finalUpgradeInfo.enabled = max;



        //SEGUNDO PANEL
        max = GeneralStats.tipsUpgradeLvl.content + 1 >= GeneralStats.tipsUpgrades.Length;
        // Same rules as the first panel, using the tips tables.
        panels[1].actualUpgradeInfo.enabled = !max;
        panels[1].button.SetActive(!max);
        panels[1].completed.enabled = max;
        panels[1].nextUpgradeInfo.text = "" + ((GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgrades.Length) ? GeneralStats.tipsUpgrades[GeneralStats.tipsUpgradeLvl.content + 1] : 0) + "%";
        panels[1].nextUpgradeInfo.enabled = !max;
        panels[1].price.text = "" + ((GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgradesPrice.Length) ? GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1] : 0);
        
        panels[1].progress.fillAmount = ((float)GeneralStats.tipsUpgradeLvl.content / (GeneralStats.tipsUpgrades.Length - 1));
        
        panels[1].progressBar.SetActive(!max);

        panels[1].tick.enabled = max;

        panels[1].finalUpgradeInfo.enabled = max;


        //TERCER PANEL
        max = GeneralStats.gemsUpgradeLvl.content + 1 >= GeneralStats.gemsUpgrades.Length;
        // Same rules as the first panel, using the gems tables.
        panels[2].actualUpgradeInfo.enabled = !max;
        panels[2].button.SetActive(!max);
        panels[2].completed.enabled = max;
        panels[2].nextUpgradeInfo.text = "" + ((GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgrades.Length) ? GeneralStats.gemsUpgrades[GeneralStats.gemsUpgradeLvl.content + 1] : 0) + "%";
        panels[2].nextUpgradeInfo.enabled = !max;
        panels[2].price.text = "" + ((GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgradesPrice.Length) ? GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1] : 0);

        panels[2].progress.fillAmount = ((float)GeneralStats.gemsUpgradeLvl.content / (GeneralStats.gemsUpgrades.Length - 1));
        
        panels[2].progressBar.SetActive(!max);

        panels[2].tick.enabled = max;

        panels[2].finalUpgradeInfo.enabled = max;

        // Label and price color updates come after the visibility changes, so every call ends with
        // all texts current.
        RefreshLocalizedTexts();
        RefreshTexts();
    }

    public void RefreshTexts()
    {
        // Red when the next price exceeds the coins; white when it is affordable or there is no
        // next level.
        panels[0].price.color = (GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgradesPrice.Length) ? (GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1] > GeneralStats.coins.content ? Color.red : Color.white) : Color.white;
        blink[0] = ((GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgradesPrice.Length) ? (GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1] > GeneralStats.coins.content ? 0 : 1) : 0) == 1 ? true : false;

        panels[1].price.color = (GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgradesPrice.Length) ? (GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1] > GeneralStats.coins.content ? Color.red : Color.white) : Color.white;
        blink[1] = ((GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgradesPrice.Length) ? (GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1] > GeneralStats.coins.content ? 0 : 1) : 0) == 1 ? true : false;

        panels[2].price.color = (GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgradesPrice.Length) ? (GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1] > GeneralStats.coins.content ? Color.red : Color.white) : Color.white;
        blink[2] = ((GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgradesPrice.Length) ? (GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1] > GeneralStats.coins.content ? 0 : 1) : 0) == 1 ? true : false;
    }

    /// <summary>
    /// The price check reads price[level + 1], so the level must be below the last entry; Refresh
    /// hides the button at the last level.
    /// </summary>
    public void Button(int index)
    {
        if (index == 0 && GeneralStats.coins.content >= GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1])
        {
            // The level goes up first, so price[content] now reads the price just checked. For
            // example, at level 1 it becomes 2 and price[2] is subtracted.
            GeneralStats.timeUpgradeLvl.Add(1);
            GeneralStats.coins.Add(-GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content]);
            Refresh();
            GameControl.instance.RefreshCoins();

            StaticAnalytics.Upgrade("time", GeneralStats.timeUpgradeLvl.content);
        }
        else if (index == 1 && GeneralStats.coins.content >= GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1])
        {
            GeneralStats.tipsUpgradeLvl.Add(1);
            GeneralStats.coins.Add(-GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content]);
            Refresh();
            GameControl.instance.RefreshCoins();

            StaticAnalytics.Upgrade("tips", GeneralStats.tipsUpgradeLvl.content);
        }
        else if (index == 2 && GeneralStats.coins.content >= GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1])
        {
            GeneralStats.gemsUpgradeLvl.Add(1);
            GeneralStats.coins.Add(-GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content]);
            Refresh();
            GameControl.instance.RefreshCoins();

            StaticAnalytics.Upgrade("gems", GeneralStats.gemsUpgradeLvl.content);
        }
        else
        {
            // Reached for an unaffordable purchase or any index other than 0, 1 or 2.
            GameControl.instance.Store();
        }
    }

}
