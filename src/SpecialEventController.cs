/*
 * Runs a monthly reward track. Initialize resets GeneralStats.specialEventProgression the first
 * time a new month is seen on a new day. Collect pays one prize per call from the parallel
 * prizesQty and softCoin arrays, and once all four are taken it unlocks the skin that
 * monthToSkinId gives for the current month. The paid path starts a purchase; CollectAllCallback
 * pays the first prize and PopupCallback steps through the rest and the skin. Update shows the
 * countdown to next month.
 */
using Belnoren;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpecialEventController : MonoBehaviour
{
    public static SpecialEventController instance;

    /// <summary>
    /// Indexed by month minus one, 0 for January to 11 for December, e.g. March gives skin 45.
    /// </summary>
    public readonly static int[] monthToSkinId = { 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54 };
    /// <summary>
    /// prizesQty and softCoin are read with the same index and must keep the same length. Index 1
    /// is the only hard-currency prize, 3 hard coins.
    /// </summary>
    private readonly int[] prizesQty = { 100, 3, 250, 500 };
    private readonly bool[] softCoin = { true, false, true, true };

    public GameObject collectAllButton;

    public SpriteRenderer body;
    public SpriteRenderer back;
    public SpriteRenderer front;
    public SpriteRenderer behindEyes;
    public SpriteRenderer[] hands;

    public Text timeLeft;
    /// <summary>
    /// Starts below zero so the first Update refreshes the countdown at once.
    /// </summary>
    private float timer = -1f;

    public SpecialEventDayPanel[] panels;

    public Text day5Text;
    public Image day5selectedBackground;

    public GameObject firstPanel;
    public GameObject secondPanel;

    public Image[] secondPanelCurrencies;
    public Text[] secondPanelQtys;
    public Text secondPanelPrice;

    public Transform firstPanelCatPosition;
    public Transform secondPanelCatPosition;
    public Transform catContainer;

    private int month;

    public void Initialize()
    {
        instance = this;

        month = DateTime.Today.Month - 1;

        long nowDays = Belnoren.Tools.NowDays();

        // Only players with at least one completed order take part, and the month check runs once
        // per day. For example, after finishing March's track, the first session on a day in April
        // resets progression to 0.
        if(GeneralStats.ordersCompleted.content > 0 && nowDays != GeneralStats.lastSessionDaySpecialEvent.content)
        {
            //primera vez que entramos en el día
            GeneralStats.lastSessionDaySpecialEvent.SetValue(nowDays);

            if(GeneralStats.lastMonthSpecialEvent.content != month)
            {
                //mes diferente, reiniciamos progresión
                GeneralStats.lastMonthSpecialEvent.SetValue(month);
                GeneralStats.specialEventProgression.SetValue(0);
            }
        }
    }

    public void FirstPanel()
    {
        if(firstPanel.activeSelf == false)
        {
            firstPanel.SetActive(true);
        }
        if (secondPanel.activeSelf == true)
        {
            secondPanel.SetActive(false);
        }

        catContainer.position = firstPanelCatPosition.position;
    }

    public void SecondPanel()
    {
        if (firstPanel.activeSelf == true)
        {
            firstPanel.SetActive(false);
        }
        if (secondPanel.activeSelf == false)
        {
            secondPanel.SetActive(true);
        }
        secondPanelPrice.text = Purchases.instance.GetPrice("kawaiikitchen.collectall");

        catContainer.position = secondPanelCatPosition.position;
    }

    public void Collect()
    {
        #pragma warning disable 0168
        // Progression 0 to 3 pays prizesQty at that index, e.g. 2 pays 250 soft coins; 4 or more
        // unlocks this month's skin instead. Either way progression then rises by one and the
        // panel closes.
        if (GeneralStats.specialEventProgression.content < prizesQty.Length)
        {
            QuestController.instance.coinsPopup.PrepareFor(softCoin[GeneralStats.specialEventProgression.content], prizesQty[GeneralStats.specialEventProgression.content], false, true);
            if (softCoin[GeneralStats.specialEventProgression.content])
            {
                GeneralStats.AddCoins(prizesQty[GeneralStats.specialEventProgression.content]);
            }
            else
            {
                GeneralStats.AddHardCoins(prizesQty[GeneralStats.specialEventProgression.content]);
            }
            
            GameControl.instance.RefreshTexts();
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel();
        }
        else
        {
            int skinId = monthToSkinId[month];
            GeneralStats.skinsUnlocked.prefs[skinId].SetValue(true);
            GeneralStats.newSkinsUnlocked.prefs[skinId].SetValue(true);
            GameControl.instance.RefreshNotified();
            QuestController.instance.skinPopup.PrepareForSkin(skinId);
            MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
            ConfetiController.instance.Play();
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel();
            GameControl.instance.RefreshNotified();
            StaticAnalytics.Got("Skins", "" + skinId, GeneralStats.TotalOrders());
            GameControl.instance.RefreshTexts();
        }

        GeneralStats.specialEventProgression.Add(1);
        Close();
    }

    public void CollectAll()
    {
        Purchases.instance.Buy("kawaiikitchen.collectall");
        // Reset right after Buy is called so the popup chain starts from the first prize.
        collectAllIndex = 0;
    }

    private int collectAllIndex;

    public void CollectAllCallback()
    {
        // Progression jumps straight to 4, so a later Collect goes to the skin branch. The prizes
        // are paid from index 0 whatever was collected before.
        GeneralStats.specialEventProgression.SetValue(prizesQty.Length);
        QuestController.instance.coinsPopup.PrepareFor(softCoin[collectAllIndex], prizesQty[collectAllIndex], true, false);
        if (softCoin[collectAllIndex])
        {
            GeneralStats.AddCoins(prizesQty[collectAllIndex]);
        }
        else
        {
            GeneralStats.AddHardCoins(prizesQty[collectAllIndex]);
        }
        GameControl.instance.RefreshTexts();
        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel();

        Close();
    }

    public void PopupCallback()
    {
        // Each call advances one step: indices 1 to 3 pay the remaining prizes, e.g. index 1 pays
        // 3 hard coins. The call that reaches 4 unlocks the month's skin the same way Collect
        // does.
        collectAllIndex++;
        if (collectAllIndex < prizesQty.Length)
        {
            QuestController.instance.coinsPopup.PrepareFor(softCoin[collectAllIndex], prizesQty[collectAllIndex], true, false);
            if (softCoin[collectAllIndex])
            {
                GeneralStats.AddCoins(prizesQty[collectAllIndex]);
            }
            else
            {
                GeneralStats.AddHardCoins(prizesQty[collectAllIndex]);
            }

            GameControl.instance.RefreshTexts();
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel();
            return;
        }
        int skinId = monthToSkinId[month];
        GeneralStats.skinsUnlocked.prefs[skinId].SetValue(true);
        GeneralStats.newSkinsUnlocked.prefs[skinId].SetValue(true);
        GameControl.instance.RefreshNotified();
        QuestController.instance.skinPopup.PrepareForSkin(skinId);
        MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
        ConfetiController.instance.Play();
        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel();
        GameControl.instance.RefreshNotified();
        StaticAnalytics.Got("Skins", "" + skinId, GeneralStats.TotalOrders());
        GameControl.instance.RefreshTexts();
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if(timer < 0f)
        {
            // December rolls over: month 12 gives target month (12 % 12) + 1 = 1 in the next year,
            // so at 18:00 on 31 December the label shows six hours.
            int nextMonthYear = DateTime.Now.Month == 12 ? DateTime.Now.Year + 1 : DateTime.Now.Year;
            // The target is local midnight on the 1st of next month, counted from the local now.
            TimeSpan time = (new DateTime(nextMonthYear, (DateTime.Now.Month % 12) + 1, 1, 0, 0, 0, 0) - DateTime.Now);
            timeLeft.text = QuestController.TimeLeftToStringLong((long)time.TotalSeconds);
            timer = 1f;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

public class SpecialEventDayPanel : MonoBehaviour
{
    public Image normalBackground;
    public Sprite normalBackgroundSprite;
    public Sprite collectedBackgroundSprite;

    public Image selectedBackground;
    public Image tick;
    public Text topText;
    public Text bottomText;
    public Image currency;

    public Sprite softCoin;
    public Sprite hardCoin;
}
