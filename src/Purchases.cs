using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#if !UNITY_WINRT
using UnityEngine.Purchasing;
#if !UNITY_WEBGL
using UnityEngine.Purchasing.Security;
#endif
#endif


#if !UNITY_WINRT

#if UNITY_IOS
using UnityEngine.Purchasing.Extension;
#endif
public class Purchases : MonoBehaviour, IStoreListener
{
    public static Purchases instance;

    public static Dictionary<string, Product> products;
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_PurchaseInProgress;
    private Selectable m_InteractableSelectable;

    static public readonly int[] hardCoinsQty = {25,60,150};
    public const string hardCoinsPrefix = "kawaiikitchen.hardcoins";
    private PurchaseEventArgs lastPurchase;

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;

        m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();
        m_AppleExtensions.RegisterPurchaseDeferredListener (this.OnDeferred);

        products = new Dictionary<string, Product> ();

        foreach (Product product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                products.Add (product.definition.id, product);
            }
        }

        Recheck ();
    }

    public void Recheck()
    {
        if (products == null)
            return;

        if(!SaveCentral.initialized)
            return;

        foreach (KeyValuePair<string, Product> pair in products)
        {
            if (pair.Value.hasReceipt && !Belnoren.Publi.noadsPref.content)
                Belnoren.Publi.noadsPref.SetValue(true);
        }
    } 
    private bool ProcessMoney(string _sku, PurchaseEventArgs e)
    {
        bool lFulfilled=false;

        for(int i=0; i<hardCoinsQty.Length; i++)
        {
            if(_sku==hardCoinsPrefix+i)
            {
                StaticAnalytics.Got("Market", "gems_"+i, GeneralStats.TotalOrders());
                GeneralStats.AddHardCoins(hardCoinsQty[i]);

                QuestController.instance.EvaluateAchievements();
                QuestController.instance.RefreshAchievementsPanel(true);

                lFulfilled = true;

                ProcessPurchaseReceipt(lastPurchase, "HardCoin", "Store");

                if(StoreController.instance != null)
                {
                    StoreController.instance.coinsController.StartAnim(1, StoreController.instance.hardCoinsQty[i].transform.position, hardCoinsQty[i]);
                    StoreController.instance.RefreshSkinPrice();
                }
            }
        }

        switch (_sku)
        {
            case "kawaiikitchen.scenariopack":
                lFulfilled = true;
                StaticAnalytics.Got("Market", "all_restaurants", GeneralStats.TotalOrders());

                for(int i=0; i<(int)GeneralStats.Restaurant.Max; i++)
                {
                    if(!GeneralStats.unlockedRestaurants.prefs[i].content)
                        GeneralStats.firstScenarioOpen.prefs[i].SetValue(false);


                    GeneralStats.unlockedRestaurants.prefs[i].SetValue(true);
                    if (i != 0)
                    {
                        QuestController.instance.EvaluateQuests(0, 0, i + QuestController.Objective.CurrentRestaurantStars);
                        QuestController.instance.questsTutorial[i - 1].progress.SetValue(1); 
                    }
                }
                QuestController.instance.LoadQuests();
                QuestController.instance.RefreshMissionsPanel();
                QuestController.instance.PrepareAnim();
                QuestController.instance.DoAnim();

                MainMenuController.instance.EnableButtons();
                GameControl.instance.chef.SetLocked(false);
                GameControl.panelVeilActive = false;

                GameControl.instance.RefreshLockedPanels();
                MainMenuController.instance.RefreshLocked();
                QuestController.instance.EvaluateAchievements();
                StoreController.instance.Close();

                ProcessPurchaseReceipt(lastPurchase, "ScenarioPack", "Store");
                break;
            case "kawaiikitchen.scenariopackbig":
                lFulfilled = true;
                StaticAnalytics.Got("Market", "all_restaurants", GeneralStats.TotalOrders());

                for(int i=0; i<(int)GeneralStats.Restaurant.Max; i++)
                {
                    if(!GeneralStats.unlockedRestaurants.prefs[i].content)
                        GeneralStats.firstScenarioOpen.prefs[i].SetValue(false);


                    GeneralStats.unlockedRestaurants.prefs[i].SetValue(true);
                    if (i != 0)
                    {
                        QuestController.instance.EvaluateQuests(0, 0, i + QuestController.Objective.CurrentRestaurantStars);
                        QuestController.instance.questsTutorial[i - 1].progress.SetValue(1); 
                    }
                }
                QuestController.instance.LoadQuests();
                QuestController.instance.RefreshMissionsPanel();
                QuestController.instance.PrepareAnim();
                QuestController.instance.DoAnim();

                MainMenuController.instance.EnableButtons();
                GameControl.instance.chef.SetLocked(false);
                GameControl.panelVeilActive = false;

                GameControl.instance.RefreshLockedPanels();
                MainMenuController.instance.RefreshLocked();
                QuestController.instance.EvaluateAchievements();
                StoreController.instance.Close();

                ProcessPurchaseReceipt(lastPurchase, "ScenarioPack", "Store");
                break;
            case "kawaiikitchen.collectall":
                lFulfilled = true;
                SpecialEventController.instance.CollectAllCallback();
                ProcessPurchaseReceipt(lastPurchase, "CollectAll", "Store");
                break;
        }

        StoreController.instance.Initialize(false);

        return lFulfilled;
    }

    /// <summary>
    /// Called when a purchase completes.
    ///
    /// May be called more than once for a single purchase, e.g. when buying on
    /// Google Play, which will send a purchase event at start of transaction
    /// and when finishing it.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {
        lastPurchase = e;
        m_PurchaseInProgress = false;

        bool lFulfilled = false;
        if(!lFulfilled)
        {
            try
            {
                lFulfilled = ProcessMoney(e.purchasedProduct.definition.id, e);
            }
            catch
            {
            }
        }

        if (!Belnoren.Publi.noadsPref.content)
            Belnoren.Publi.noadsPref.SetValue(true);

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Use JsonUtility to decode the receipt.
    /// </summary>
    public void ProcessPurchaseReceipt(PurchaseEventArgs args, string _type, string _location)
    {
        Product item = args.purchasedProduct;
        var receipt = item.receipt;

        string currency = item.metadata.isoCurrencyCode;
        int micros = (int)decimal.ToInt32(item.metadata.localizedPrice * 100);

        Receipt thereceipt = JsonUtility.FromJson<Receipt> (receipt);   

        PayloadAndroid payload = JsonUtility.FromJson<PayloadAndroid> (thereceipt.Payload);

        StaticAnalytics.Purchase(item.definition.id, payload.json, currency, _type, micros, _location, payload.signature);
    }


    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
    {
        m_PurchaseInProgress = false;
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed (InitializationFailureReason error)
    {
        if (error != InitializationFailureReason.AppNotKnown
            && error != InitializationFailureReason.PurchasingUnavailable)
        {
        }
    }

    public void TryPurchase(string _s)
    {
        if (products == null)
            return;
        if (products.ContainsKey(_s))
            m_Controller.InitiatePurchase (products [_s]);
    }

    public void RestorePurchases()
    {
    }

    // Use this for initialization
    public void Start ()
    {
        instance = this;

        var module = StandardPurchasingModule.Instance ();
        // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and 
        // developer ui (initialization, purchase, failure code setting). These correspond to 
        // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance (module);
        builder.Configure<IMicrosoftConfiguration> ().useMockBillingSystem = true;
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");

        for(int i=0; i<hardCoinsQty.Length; i++)
        {
            builder.AddProduct (hardCoinsPrefix+i, ProductType.Consumable);
        }

        builder.AddProduct ("kawaiikitchen.scenariopack", ProductType.NonConsumable);
        builder.AddProduct ("kawaiikitchen.scenariopackbig", ProductType.NonConsumable);

        builder.AddProduct ("kawaiikitchen.collectall", ProductType.Consumable);
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize (this, builder);
    }

    public bool BuyHardCoins(int _pack)
    {
        string sku = hardCoinsPrefix+_pack;
        if (products != null && products.ContainsKey(sku))
        {
            TryPurchase(sku);
            return true;
        }
        return false;
    }

    public bool Buy(string _sku)
    {
        if (products != null && products.ContainsKey(_sku))
        {
            TryPurchase(_sku);
            return true;
        }
        return false;
    }

    public string GetHardCoinsPackPrice(int _pack)
    {
        string gamePrice = string.Empty;
        string sku = hardCoinsPrefix+_pack;

        if (products != null && products.ContainsKey(sku))
        {
            Product product = products[sku];
            gamePrice = product.metadata.localizedPriceString;
        }
        return gamePrice;
    }

    public string GetPrice(string _sku)
    {
        string gamePrice = string.Empty;

        if (products != null && products.ContainsKey(_sku))
        {
            Product product = products[_sku];
            gamePrice = product.metadata.localizedPriceString;
        }
        return gamePrice;
    }



    #region StoreKit extensions
    void OnTransactionsRestored (bool success)
    {
    }

    void OnDeferred (Product item)
    {
    }
    #endregion

    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;

        public Receipt()
        {
            this.Store = this.TransactionID = this.Payload = string.Empty;
        }

        public Receipt(string store, string transactionID, string payload)
        {
            Store = store;
            TransactionID = transactionID;
            Payload = payload;
        }
    }

    public class PayloadAndroid
    {
        public string json;
        public string signature;


        public PayloadAndroid()
        {
            this.json = this.signature = string.Empty;
        }
        public PayloadAndroid(string _json, string _signature)
        {
            json = _json;
            signature = _signature;
        }
    }
}
#endif
