/*
 * Tracks play sessions, currency and ad counts in persisted prefs, and forwards gameplay events to
 * the GameAnalytics and Firebase wrappers. Initialize builds the prefs once. ReturnedApplication
 * and LeftApplication then move a session timer as the app comes back or leaves, so only
 * foreground time is added to lengthSession. A return after more than 300 seconds starts a new
 * session, folding the finished one into timePlayed. Session counters are Local prefs, while
 * totals use Incremental merging and are registered with SaveCentral.
 */
using UnityEngine.Purchasing;
using Belnoren;

public static class StaticAnalytics
{

    #region VARS

    private static bool initialized;

    //general vars
    private static PrefLong lengthSession;
    private static PrefLong timerSession;

    //session vars
    public static PrefInt session_coins;
    public static PrefInt session_hard;
    public static PrefInt session_adRewards;
    public static PrefInt session_adInterstitials;

    //total vars
    public static PrefInt total_sessions;
    public static PrefInt total_adRewards;
    public static PrefInt total_adInterstitials;
    public static PrefInt total_coins;
    public static PrefInt total_hard;
    public static PrefLong timePlayed;
    public static PrefBool token;

    #endregion

    public static void InitializeVars()
    {
        // A null check on lengthSession guards the whole block because every pref is created
        // together. The token is sent only while its stored flag is false.
        if (lengthSession == null)
        {
            //general vars 
            lengthSession = new PrefLong("analytics_lengthSession", Pref.MergeType.Local, 0);
            timerSession = new PrefLong("analytics_timerSession", Pref.MergeType.Local, 0);

            //session vars
            session_coins = new PrefInt("analytics_session_coins", Pref.MergeType.Local, 0);
            session_hard = new PrefInt("analytics_session_hard", Pref.MergeType.Local, 0);
            session_adRewards = new PrefInt("analytics_session_adRewards", Pref.MergeType.Local, 0);
            session_adInterstitials = new PrefInt("analytics_session_adInterstitials", Pref.MergeType.Local, 0);

            //total vars
            total_sessions = new PrefInt("analytics_total_sessions", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(total_sessions);
            timePlayed = new PrefLong("analytics_timePlayed", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(timePlayed);
            total_coins = new PrefInt("analytics_total_coins", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(total_coins);
            total_hard = new PrefInt("analytics_total_hard", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(total_hard);
            total_adRewards = new PrefInt("analytics_total_adRewards", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(total_adRewards);
            total_adInterstitials = new PrefInt("analytics_total_adInterstitials", Pref.MergeType.Incremental, 0); SaveCentral.AddPref(total_adInterstitials);
            token = new PrefBool("analytics_token", Pref.MergeType.Incremental, false, false); SaveCentral.AddPref(token);
            if(token.content == false)
            {
                SendToken();
            }
            
        }
    }

    /// <summary>
    /// ReturnedApplication measures the gap from the saved session timer, so a start after 300 s
    /// away (or the first one) counts a new session.
    /// </summary>
    public static void Initialize()
    {
        // initialized is set before ReturnedApplication because that method does nothing until it
        // is true. On a first install the stored timer is 0, so the gap exceeds 300 and a first
        // session is counted.
        if (initialized == false)
        {
            InitializeVars();

            StaticAnalytics_Firebase.Initialize();
            
            initialized = true;

            ReturnedApplication();
            timerSession.SetValue(Belnoren.Tools.NowSeconds());
        }
    }

    public static void LeftApplication()
    {
        if (initialized)
        {
            // Adds only the foreground stretch since the last mark: with the timer at 1000 and now
            // at 1600, 600 seconds are added. It then moves the mark to now, so time away is not
            // counted.
            long now = Belnoren.Tools.NowSeconds();
            lengthSession.SetValue(lengthSession.content + (now - timerSession.content));
            timerSession.SetValue(now);
        }
    }

    /// <summary>
    /// Sums the stretch since the last mark, the current session length and earlier sessions
    /// already folded into timePlayed. It reads the prefs directly, so Initialize has to have run
    /// first.
    /// </summary>
    public static long GetTime()
    {
        return (Belnoren.Tools.NowSeconds() - timerSession.content) + lengthSession.content + timePlayed.content;
    }

    public static void ReturnedApplication()
    {
        if (initialized)
        {
            // Compares against the mark left by LeftApplication. Leaving at 1000 and returning at
            // 1200 is a 200 s gap, so it is the same session and the 200 s away are dropped;
            // returning at 1400 is 400 s, a new session.
            if (Belnoren.Tools.NowSeconds() - timerSession.content > 300)
            {
                //new session

                if(total_sessions.content > 0)
                {
                    //END PLAY REM
                    timePlayed.SetValue(timePlayed.content + lengthSession.content);

                    StaticAnalytics_GameAnalytics.NewSession(lengthSession.content);
                }

                //RESTART REM
                total_sessions.SetValue(total_sessions.content + 1);
                lengthSession.SetValue(0);

                session_coins.SetValue(0);
                session_hard.SetValue(0);
                session_adRewards.SetValue(0);
                session_adInterstitials.SetValue(0);
            }
            
            // The mark moves in both cases, which keeps time away out of lengthSession.
            timerSession.SetValue(Belnoren.Tools.NowSeconds());
        }
    }

    /// <summary>
    /// Session and total counters move together, and a negative delta lowers both.
    /// </summary>
    public static void AddCoins(int _delta)
    {
        session_coins.SetValue(session_coins.content + _delta);
        total_coins.SetValue(total_coins.content + _delta);
    }

    public static void AddHard(int _delta)
    {
        session_hard.SetValue(session_hard.content + _delta);
        total_hard.SetValue(total_hard.content + _delta);
    }

    /// <summary>
    /// token is set only after both wrappers have been called.
    /// </summary>
    public static void SendToken()
    {
        StaticAnalytics_GameAnalytics.SendToken();
        StaticAnalytics_Firebase.SendToken();
        token.SetValue(true);
    }

    /// <summary>
    /// Counts one rewarded ad in both counters before reporting it; _qty goes only to
    /// GameAnalytics.
    /// </summary>
    public static void SeenVideo(string _location, int _qty = 0)
    {
        session_adRewards.Add(1);
        total_adRewards.Add(1);
        StaticAnalytics_GameAnalytics.RewardedSeen(_location, _qty);
        StaticAnalytics_Firebase.RewardedSeen(_location);
    }

    public static void Upgrade(string _type, int _level)
    {
        StaticAnalytics_GameAnalytics.Upgrade(_type, _level);
    }

    public static void NQuest(string _type, int _level, string _action)
    {
        StaticAnalytics_GameAnalytics.NQuest(_type, _level, _action);
    }

    public static void NQuestChest(string _action)
    {
        StaticAnalytics_GameAnalytics.NQuestChest(_action);
    }

    public static void RestaurantLevel(string _restaurant, int _level)
    {
        StaticAnalytics_GameAnalytics.RestaurantLevel(_restaurant, _level);
    }

    public static void SeenInterstitial(string _location)
    {
        session_adInterstitials.Add(1);
        total_adInterstitials.Add(1);
        StaticAnalytics_GameAnalytics.InterstitialSeen(_location);
        StaticAnalytics_Firebase.InterstitialSeen(_location);
    }

    public static void SecuencialQuestCompleted(string _id, int _partidas)
    {
        StaticAnalytics_GameAnalytics.SecuencialQuestCompleted(_id, _partidas);
        StaticAnalytics_Firebase.SecuencialQuestCompleted(_id, _partidas);
    }

    public static void FirstRestaurantQuestCompleted(string _id, int _partidas)
    {
        StaticAnalytics_GameAnalytics.FirstRestaurantQuestCompleted(_id, _partidas);
    }

    public static void CycleQuestCompleted(string _id, int _partidas, int _cycle = 0)
    {
        StaticAnalytics_GameAnalytics.CycleQuestCompleted(_id, _partidas, _cycle);
    }

    public static void Got(string _zone, string _subject, int _totalSecuencialQuestsCompleted)
    {
        StaticAnalytics_GameAnalytics.Got(_zone, _subject, _totalSecuencialQuestsCompleted);
        StaticAnalytics_Firebase.Got(_zone, _subject);
    }

    public static void Share(string _type, string _id, bool _hasGem)
    {
        StaticAnalytics_GameAnalytics.Share(_type, _id, _hasGem);
    }

    public static void Milestones(string _subject, int _totalSecuencialQuestsCompleted)
    {
        StaticAnalytics_GameAnalytics.Milestones(_subject, _totalSecuencialQuestsCompleted);
        StaticAnalytics_Firebase.Milestones(_subject);
    }

    public static void Played(string _type, string _id)
    {
        StaticAnalytics_GameAnalytics.Played(_type, _id);
    }

    public static void CharUnlock(int _unlockedQty, int _unlockedID)
    {
        StaticAnalytics_GameAnalytics.CharUnlock(_unlockedQty, _unlockedID);
    }

    public static void Rate(string _action, string _source, int _totalSecuencialQuestsCompleted)
    {
        StaticAnalytics_GameAnalytics.Rate(_action, _source, _totalSecuencialQuestsCompleted);
    }

    public static void AchievementCompleted(int _id, int _level, int _totalSecuencialQuestsCompleted)
    {
        StaticAnalytics_GameAnalytics.AchievementCompleted(_id, _level, _totalSecuencialQuestsCompleted);
    }

    public static void ProwessClients(int _chefID, int _ingredientsQty, int _ordersCompleted)
    {
        StaticAnalytics_GameAnalytics.ProwessClients(_chefID, _ingredientsQty, _ordersCompleted);
    }

    public static void ProwessScore(int _chefID, int _ingredientsQty, int _total)
    {
        StaticAnalytics_GameAnalytics.ProwessScore(_chefID, _ingredientsQty, _total);
    }

    public static void GameAnalyticsAux(string _event, int _totalSeconds)
    {
        StaticAnalytics_GameAnalytics.GameAnalyticsAux(_event, _totalSeconds);
    }

    public static void PressedPlay(int _totalSeconds)
    {
        StaticAnalytics_GameAnalytics.PressedPlay(_totalSeconds);
        StaticAnalytics_Firebase.PressedPlay();
    }

    /// <summary>
    /// Keeps only the ASCII digits of the localized price and parses them, so separators vanish:
    /// "1,99" gives 199 and "12.00" gives 1200. With no digits, or a number too large for int,
    /// TryParse fails and 0 is returned.
    /// </summary>
    private static int GetCurrencyAmount(PurchaseEventArgs e)
    {
        string price = e.purchasedProduct.metadata.localizedPriceString;
        string digits = string.Empty;
        for (int i = 0; i < price.Length; i++)
        {
            if (price[i] == '0' || price[i] == '1' || price[i] == '2' || price[i] == '3' || price[i] == '4' || price[i] == '5' || price[i] == '6' || price[i] == '7' || price[i] == '8' || price[i] == '9')
            {
                digits += price[i];
            }
        }
        int amount;
        int.TryParse(digits, out amount);
        return amount;
    }

    /// <summary>
    /// Sends the same arguments to both wrappers, GameAnalytics first.
    /// </summary>
    public static void Purchase(string _content, string _receipt, string _currency, string _type, int _cents, string _location, string _signature = null)
    {
        StaticAnalytics_GameAnalytics.Purchase(_content, _receipt, _currency, _type, _cents, _location, _signature);
        StaticAnalytics_Firebase.Purchase(_content, _receipt, _currency, _type, _cents, _location, _signature);
        
    }
}
