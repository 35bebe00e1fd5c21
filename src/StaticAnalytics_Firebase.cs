/// <summary>
/// Receives the calls forwarded from StaticAnalytics. SendToken, Milestones and PressedPlay pass an
/// event name into the single-argument SendFirebaseAnalytics overload; that overload, the other
/// overloads and the remaining methods have empty bodies.
/// </summary>
public static class StaticAnalytics_Firebase
{
    public static void SendToken()
    {
        SendFirebaseAnalytics("Token");
    }

    public static void Initialize()
    {
    }

    public static void Purchase(string _content, string _receipt, string _currency, string _type, int _cents, string _location, string _signature = null)
    {
    }

    public static void SendFirebaseAnalytics(string _content)
    {
    }

    public static void SendFirebaseAnalytics(string _content, string _parameter, float _value)
    {
    }

    public static void SendFirebaseAnalytics(string _content, string _parameter, string _value)
    {
    }

    public static void RewardedSeen(string _location)
    {
    }

    public static void InterstitialSeen(string _location)
    {
    }

    public static void SecuencialQuestCompleted(string _id, int _partidas)
    {
    }

    public static void Got(string _zone, string _subject)
    {
    }

    public static void Milestones(string _subject)
    {
        // The milestone subject itself is used as the event name.
        SendFirebaseAnalytics(_subject);
    }

    public static void PressedPlay()
    {
        SendFirebaseAnalytics("PressedPlay");
    }
}
