/*
 * Runs the in-game store screen: a daily free hard-coin video pack, a free coin pack, a skin offer
 * bought with hard coins, and prices for hard-coin and scenario purchases, with the free-pack
 * buttons pulsing. Initialize resets the daily offers when the day changes, then lays out and
 * fills the panel. The button handlers grant rewards, update the persisted GeneralStats values
 * they share and refresh the store's own coin display. OnEnable swaps the global coin display for
 * the store's one; Close swaps it back and restores the main menu.
 */
using Belnoren;
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour
{
    public Text freePackACoins;
    public GameObject freePackAButton;
    public Image freePackACheck;
    public Text freePackBCoins;
    public GameObject freePackBButton;
    public Image freePackBCheck;

    public Text[] coinsQty;
    public Text[] coinsPrice;
    public Text[] hardCoinsQty;
    public Text[] hardCoinsPrice;

    /// <summary>
    /// Hard coins granted by the free video pack A.
    /// </summary>
    private int packAQty = 1;
    /// <summary>
    /// Coin amounts for free pack B; GeneralStats.packBselected holds the index into this array, so
    /// it must stay within 0 to 2.
    /// </summary>
    private static int[] packBQtys = new int[] { 50, 75, 100 };
    public static StoreController instance;

    public GameObject banner;
    public Text bannerPrice;
    public CoinsController coinsController;

    public RectTransform storeRect;
    /// <summary>
    /// Full store height before any shrinking; -1 marks it as not yet read, so it is captured only
    /// on the first Initialize and later calls shrink from the same base.
    /// </summary>
    private float bigRectHeight = -1;

    public Text bannerRealPrice;
    public SpriteRenderer body;
    public SpriteRenderer back;
    public SpriteRenderer front;
    public SpriteRenderer behindEyes;
    public SpriteRenderer[] hands;

    /// <summary>
    /// Hard-coin cost of the offered skin, checked by SkinButton and shown by RefreshSkinPrice.
    /// </summary>
    private static int skinPriceQty = 20;
    public Text skinPrice;
    public Image skinCheck;
    public GameObject skinBuyButton;
    public GameObject skinPanel;
    public GameObject[] offerObjects;

    private void Awake()
    {
        // Single static handle; the most recently woken store becomes instance.
        instance = this;
    }
    private void OnEnable()
    {
        // The global coin display is hidden while the store's own coinsController is active; Close
        // turns it back on.
        GameControl.instance.coinsController.gameObject.SetActive(false);

        coinsController.Initialize("StoreOptions", 1);
    }
    public void Initialize(bool forceReset = false)
    {
        // Daily offers reset when the stored day differs from today, when no pack B amount has
        // been chosen yet (-1), or when forced, so both free packs become available once per day.
        if ((GeneralStats.lastSessionDay.content != Tools.NowDays() || GeneralStats.packBselected.content == -1)
            || forceReset)
        {
            GeneralStats.packAAvailable.SetValue(true);
            GeneralStats.packBAvailable.SetValue(true);
            GeneralStats.lastSessionDay.SetValue(Tools.NowDays());

            // A new pack B index is drawn from 0 to packBQtys.Length - 1, passing a set that holds
            // the current index.
            GeneralStats.packBselected.SetValue(
                GameControl.GiveMeANumber(0, packBQtys.Length - 1, new System.Collections.Generic.HashSet<int>() { GeneralStats.packBselected.content }));

            var _lockedSkins = QuestController.instance.GetLockedNormalSkins();
            // A random locked skin is offered; Random.Range with int bounds excludes the upper
            // bound, so every index of the list can come up. With no locked skins -1 is stored,
            // which SkinButton treats as nothing to buy.
            GeneralStats.storeSkin.SetValue(_lockedSkins.Count > 0 ? _lockedSkins[Random.Range(0, _lockedSkins.Count)] : -1);
        }
        RefreshSkinPanel();

        if (bigRectHeight < 0)
        {
            bigRectHeight = storeRect.rect.height;
        }
        var _hasToShow = false;
        // The banner stays visible if at least one restaurant is still locked; the loop only ever
        // sets the flag to true.
        for (int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; i++)
        {
            if (!GeneralStats.unlockedRestaurants.prefs[i].content)
            {
                _hasToShow = true;
            }
        }
        if (!_hasToShow)
        {
            banner.SetActive(false);

            // Height is taken from the saved full height, so repeated calls give the same panel
            // 383 units shorter instead of shrinking it again.
            storeRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bigRectHeight - 383);
        }
        coinsController.SoftRefresh();
        freePackACoins.text = packAQty + " " + Localization.GetText("store_menu", 2);
        freePackBCoins.text = packBQtys[GeneralStats.packBselected.content] + " " + Localization.GetText("store_menu", 1);

        freePackAButton.SetActive(GeneralStats.packAAvailable.content);
        freePackBButton.SetActive(GeneralStats.packBAvailable.content);
        freePackACheck.enabled = !GeneralStats.packAAvailable.content;
        freePackBCheck.enabled = !GeneralStats.packBAvailable.content;

        bannerPrice.text = Purchases.instance.GetPrice("kawaiikitchen.scenariopackbig");
        bannerRealPrice.text = Purchases.instance.GetPrice("kawaiikitchen.scenariopack");

        // The loop is bounded by coinsQty but indexes hardCoinsQty and hardCoinsPrice, so those
        // arrays must be at least as long as coinsQty.
        for (int i = 0; i < coinsQty.Length; i++)
        {
            hardCoinsQty[i].text = Purchases.hardCoinsQty[i] + " " + Localization.GetText("store_menu", 2);
            hardCoinsPrice[i].text = Purchases.instance.GetHardCoinsPackPrice(i);
        }
    }
    void RefreshSkinPanel()
    {
    }
    public void RefreshSkinPrice()
    {
        skinPrice.text = string.Empty + skinPriceQty;
        // Red means the player cannot afford the skin, e.g. 15 hard coins against a price of 20.
        skinPrice.color = GeneralStats.hardCoins.content < skinPriceQty ? Color.red : Color.white;
    }
    public void SkinButton()
    {
        var _skinIndex = GeneralStats.storeSkin.content;
        // Buys only when a skin is offered, it is not yet unlocked and the player has enough hard
        // coins; with 25 hard coins the purchase leaves 5.
        if (_skinIndex >= 0 && !GeneralStats.skinsUnlocked.prefs[_skinIndex].content && GeneralStats.hardCoins.content >= skinPriceQty)
        {
            GeneralStats.hardCoins.Add(-skinPriceQty);
            GeneralStats.skinsUnlocked.prefs[_skinIndex].SetValue(true);
            // The skin is also flagged in newSkinsUnlocked before the notified state is refreshed.
            GeneralStats.newSkinsUnlocked.prefs[_skinIndex].SetValue(true);
            GameControl.instance.RefreshNotified();
            QuestController.instance.skinPopup.PrepareForSkin(_skinIndex);

            MelvovexAudio.WEvent("wee");
            ConfetiController.instance.Play();

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel();
            GameControl.instance.RefreshNotified();
            StaticAnalytics.Got("Skins", string.Empty + _skinIndex,GeneralStats.TotalOrders());

            GameControl.instance.RefreshTexts();
            RefreshSkinPanel();
        }
    }
    /// <summary>
    /// The reward is granted through PubliCallback before the rewarded video request is sent, so
    /// granting does not wait on the video.
    /// </summary>
    public void PackA()
    {
        MelvovexAudio.WEvent("button");
        PubliCallback();
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowVudioAD, "a001");

    }
    /// <summary>
    /// Grants pack A's hard coins, marks the pack used until the next daily reset, shows the check
    /// mark and starts the coin animation from the button with type 1. The skin price colour is
    /// refreshed because the hard-coin balance changed.
    /// </summary>
    public void PubliCallback()
    {
        StaticAnalytics.SeenVideo("free_gems", 0);
        StaticAnalytics.Got("Market", "video", GeneralStats.TotalOrders());
        GeneralStats.AddHardCoins(packAQty);
        GeneralStats.packAAvailable.SetValue(false);
        freePackAButton.SetActive(false);
        freePackACheck.enabled = true;

        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel();
        coinsController.StartAnim(1, freePackAButton.transform.position, packAQty, false);
        RefreshSkinPrice();
    }
    /// <summary>
    /// Pack B counterpart: adds the selected packBQtys amount of normal coins and animates them
    /// with type 0.
    /// </summary>
    public void PubliCallbackCoins()
    {
        MelvovexAudio.WEvent("button");
        StaticAnalytics.Got("Market", "free_coins", GeneralStats.TotalOrders());

        GeneralStats.AddCoins(packBQtys[GeneralStats.packBselected.content]);
        GeneralStats.packBAvailable.SetValue(false);
        freePackBButton.SetActive(false);
        freePackBCheck.enabled = true;

        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel();
        coinsController.StartAnim(0, freePackBButton.transform.position, packBQtys[GeneralStats.packBselected.content], false);
        RefreshSkinPrice();
    }

    /// <summary>
    /// Adds 1000 hard coins directly, with no pack state or animation.
    /// </summary>
    public void PubliCallback1000()
    {
        GeneralStats.AddHardCoins(1000);
        RefreshSkinPrice();
    }

    /// <summary>
    /// Sends the video request first, then grants the coins at once through PubliCallbackCoins.
    /// </summary>
    public void PackB()
    {
        MelvovexAudio.WEvent("button");
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowVudioAD, "a002");
        PubliCallbackCoins();
    }
    public void BuyHardCoinsPack(int _pack)
    {
        MelvovexAudio.WEvent("button");

        Purchases.instance.BuyHardCoins(_pack);
    }
    public void BuyScenarioPack()
    {
        MelvovexAudio.WEvent("button");

        Purchases.instance.Buy("kawaiikitchen.scenariopack");
    }
    public void Close()
    {
        // An ad is requested on close only when the game manager's hasUnfixed flag is set.
        if (Will_GameManager.Instance.hasUnfixed)
        {
            Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        }

        MelvovexAudio.WEvent("button");
        MainMenuController.instance.RefreshLocked();
        MainMenuController.instance.EnableButtons();
        coinsController.FinishAnimation();
        gameObject.SetActive(false);

        GameControl.instance.RefreshCoins();
        GameControl.instance.RefreshHardCoins();
        GameControl.instance.RefreshTexts();

        // Restores the global coin display hidden in OnEnable.
        GameControl.instance.coinsController.gameObject.SetActive(true);
        GameControl.instance.RefreshNotified();
    }
    private void Update()
    {
        // PingPong(t * 2, 1) rises from 0 to 1 and back each second and maps to a scale from 0.9
        // to 1.1; at t = 0.25 s it gives 0.5 and a scale of 1.0.
        freePackAButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));
        freePackBButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));
    }
}
