using Belnoren;

/// <summary>
/// Tells the player that new daily quests are dealt: due when the current twelve-hour quest window
/// (from QuestController.startTime) ends. Its texts are "notifications" 0 (title) and 1 (body).
/// </summary>
public class ResetNotification : NotificationInstance
{
    public ResetNotification(int _id, int _minimumTime) : base(_id, _minimumTime)
    {
    }

    public override long GetTime()
    {
        return QuestController.startTime.content + 43200 - Tools.NowSeconds();
    }

    public override string GetTitle()
    {
        return Localization.GetText("notifications", 0);
    }

    public override string GetDescription()
    {
        return Localization.GetText("notifications", 1);
    }
}
