/// <summary>
/// Turns game events into analytics calls. Each public method builds an event name from a fixed
/// prefix and its arguments, joined by colons or underscores, and forwards it to one of the two
/// SendGameAnalytics overloads. Methods that carry a count, level, duration or flag pass it as the
/// float value of the second overload; the rest send the name alone. No state is kept, so the
/// methods can be called in any order.
/// </summary>
public static class StaticAnalytics_GameAnalytics
{
    public static void SendToken()
    {
        SendGameAnalytics("Token");
    }

    /// <summary>
    /// The long length is implicitly converted to float for the value overload, so very large
    /// values lose precision.
    /// </summary>
    public static void NewSession(long _length)
    {
        SendGameAnalytics("Session", _length);
    }

    /// <summary>
    /// _qty defaults to 0, so a call with only a location sends a value of 0; the int is widened to
    /// float.
    /// </summary>
    public static void RewardedSeen(string _location, int _qty = 0)
    {
        SendGameAnalytics("AdRewarded:" + _location, _qty);
    }

    public static void Upgrade(string _type, int _level)
    {
        SendGameAnalytics("Upgrade:" + _type + ":" + _level);
    }

    /// <summary>
    /// The level joins the type with an underscore and the action follows a colon: NQuest("Soup",
    /// 3, "start") sends "NQuest:Soup_3:start".
    /// </summary>
    public static void NQuest(string _type, int _level, string _action)
    {
        SendGameAnalytics("NQuest:" + _type + "_" + _level + ":" + _action);
    }

    public static void NQuestChest(string _action)
    {
        SendGameAnalytics("NQuest:Chest:" + _action);
    }

    public static void RestaurantLevel(string _restaurant, int _level)
    {
        SendGameAnalytics("ResLevel:" + _restaurant + ":" + _level);
    }

    public static void InterstitialSeen(string _location)
    {
        SendGameAnalytics("AdInterstitial:" + _location);
    }
    public static void SecuencialQuestCompleted(string _id, int _partidas)
    {
        SendGameAnalytics("Quest:" + _id, _partidas);
    }

    public static void FirstRestaurantQuestCompleted(string _id, int _partidas)
    {
        SendGameAnalytics("FirstsQuests:" + _id, _partidas);
    }

    public static void CycleQuestCompleted(string _id, int _partidas, int _cycle)
    {
        SendGameAnalytics("QuestCycle:" + _id + ":" + _cycle, _partidas);
    }

    public static void Got(string _zone, string _subject, int _totalSecuencialQuestsCompleted)
    {
        SendGameAnalytics("Got:" + _zone + ":" + _subject, _totalSecuencialQuestsCompleted);
    }

    /// <summary>
    /// The gem flag is sent as a number, 1 when true and 0 when false.
    /// </summary>
    public static void Share(string _type, string _id, bool _hasGem)
    {
        SendGameAnalytics("Share:" + _type + ":" + _id, _hasGem ? 1 :0);
    }

    public static void Milestones(string _subject, int _totalSecuencialQuestsCompleted)
    {
        SendGameAnalytics("Milestones:" + _subject, _totalSecuencialQuestsCompleted);
    }

    public static void Played(string _type, string _id)
    {
        SendGameAnalytics("Played:" + _type + ":" + _id);
    }

    /// <summary>
    /// Both numbers go into the name, not the value: CharUnlock(5, 12) sends "CharUnlock:5_12" with
    /// no value.
    /// </summary>
    public static void CharUnlock(int _unlockedQty, int _unlockedID)
    {
        SendGameAnalytics("CharUnlock:" + _unlockedQty + "_" + _unlockedID);
    }

    public static void Rate(string _action, string _source, int _totalSecuencialQuestsCompleted)
    {
        SendGameAnalytics("Rate:" + _action + ":" + _source, _totalSecuencialQuestsCompleted);
    }

    public static void AchievementCompleted(int _id, int _lvl, int _totalSecuencialQuestsCompleted)
    {
        SendGameAnalytics("Achievements:" + _id + "_" + _lvl, _totalSecuencialQuestsCompleted);
    }

    public static void ProwessClients(int _chefID, int _ingredientsQty, int _ordersCompleted)
    {
        SendGameAnalytics("Prowess:Clients:" + _chefID + ":" + _ingredientsQty, _ordersCompleted);
    }

    public static void ProwessScore(int _chefID, int _ingredientsQty, int _total)
    {
        SendGameAnalytics("Prowess:Score:" + _chefID + ":" + _ingredientsQty, _total);
    }

    public static void PressedPlay(int _total)
    {
        SendGameAnalytics("Tutorial:play", _total);
    }

    /// <summary>
    /// The caller supplies the whole event name, which is sent unchanged with the seconds as the
    /// value.
    /// </summary>
    public static void GameAnalyticsAux(string _event, int _totalSeconds)
    {
        SendGameAnalytics(_event, _totalSeconds);
    }

    public static void Purchase(string _content, string _receipt, string _currency, string _type, int _cents, string _location, string _signature = null)
    {
    }

    public static void SendGameAnalytics(string _content)
    {
    }
    public static void SendGameAnalytics(string _content, float _value)
    {
    }
}
