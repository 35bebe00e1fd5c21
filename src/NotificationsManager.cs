using Area730.Notifications;
using Belnoren;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationDate : NotificationInstance
{
    long date;

    public NotificationDate(int _id, int _minimumTime, long _date, int _threshold = 0) : base(_id, _minimumTime)
    {
        date = _date;
        thresholdSecondsChange = _threshold;
    }
    public override long GetTime()
    {
        return date - Tools.NowSeconds();
    }
    public override string GetTitle()
    {
        return "TITLE TEST";
    }
    public override string GetDescription()
    {
        return "Body test.";
    }
    public override void Schedule(bool condition = true)
    {
        if (GetTime() > 0)
            base.Schedule(condition);
        else
        {
            NotificationsManager.notifs.Remove(this);
        }
    }
}
public class NotificationFixed : NotificationInstance
{
    int delay;
    string localizationSection;
    int localizationTitle;
    int localizationDescription;

    public NotificationFixed(int _id, int _minimumTime, int _delay, string _section, int _title, int _description, int _threshold = 0) : base(_id, _minimumTime)
    {
        delay = _delay;
        localizationSection = _section;
        localizationTitle = _title;
        localizationDescription = _description;
        thresholdSecondsChange = _threshold;
    }
    public override long GetTime()
    {
        return delay;
    }
    public override string GetTitle()
    {
        return Localization.GetText(localizationSection, localizationTitle);
    }
    public override string GetDescription()
    {
        return Localization.GetText(localizationSection, localizationDescription);
    }
}
public class NotificationInstance
{
    public bool scheduled;
    public int id;
    public int minimumTime;
    public int thresholdSecondsChange;

    //DEBUG
    public float lastChange;
    const float maxLastChange = 1f;

    int prevId;
    string prevTitle;
    string prevDescription;
    long prevTime;

    /// <param name="_minimumTime">Minimum time in seconds for scheduling a notification</param>
    public NotificationInstance(int _id, int _minimumTime)
    {
        id = _id;
        minimumTime = _minimumTime;
    }

    public virtual long GetTime()
    {
        return 0;
    }
    public virtual int GetMinimumTime()
    {
        return minimumTime;
    }
    public virtual string GetTitle()
    {
        return string.Empty;
    }
    public virtual string GetDescription()
    {
        return string.Empty;
    }
    public virtual void Schedule(bool condition = true)
    {
        long time = GetTime();
        if (condition && time >= GetMinimumTime())
        {
            TrySchedule(id, GetTitle(), GetDescription(), time);
        }
        else
        {
            if (scheduled) DeSchedule(false);
            scheduled = false;
        }
    }
    public virtual void DeSchedule(bool _done = false)
    {
        if(!_done)NotificationsManager.CancelOne(id);
        lastChange = maxLastChange;
        scheduled = false;
    }
    public virtual void TrySchedule(int _id, string _title, string _description, long _time)
    {
        if (Options.notificationsEnabled.content)
        {
            if (!scheduled || _id != prevId || _title != prevTitle || _description != prevDescription || Mathf.Abs((int)(prevTime - (_time + Tools.NowSeconds()))) > thresholdSecondsChange)
            {
                prevId = _id;
                prevTitle = _title;
                prevDescription = _description;
                prevTime = _time + Tools.NowSeconds();
                NotificationsManager.BuildCustomNotification(_id, _title, _description, new TimeSpan(0, 0, (int)_time));
                lastChange = maxLastChange;
                scheduled = true;
                NotificationsManager.DebugAdd(_id + " " + _title + " " + _description + " " + Tools.SecondsToText((int)_time, true, true));
            }
        }
    }

    //DEBUG METHODS
    public virtual void GUIDebug(ref float _x, ref float _y, float _width, float _height)
    {
        GUI.color = Color.Lerp((!scheduled) ? Color.red : Color.green, (!scheduled) ? Color.magenta : Color.cyan, lastChange / maxLastChange);
        DebugSection.Button(ref _x, ref _y, _width * 0.1f, _height, id.ToString());
        DebugSection.Button(ref _x, ref _y, _width * 0.34f, _height, this.GetType() + "\n" + QuestController.TimeLeftToString(prevTime - Tools.NowSeconds()));
        DebugSection.Button(ref _x, ref _y, _width * 0.56f, _height, prevTitle + "\n" + prevDescription);
        GUI.color = Color.white;
    }

}
public static class NotificationsManager
{
    public static List<NotificationInstance> notifs;
    static float timer;

    public static void Initialize()
    {
        if (notifs == null)
        {
            notifs = new List<NotificationInstance>(32);
            notifs.Add(new ResetNotification(5, 10));

        }
        Remake();
    }

    public static void Remake()
    {
        ClearAll();
        CancelAll();
        // A copy, since a passed NotificationDate removes itself from notifs while scheduling.
        foreach (NotificationInstance noti in notifs.ToArray())
        {
            noti.Schedule();
        }

    }

    public static void Update(float deltaTime)
    {
        timer -= deltaTime;
        if (timer < 0f)
        {
            for (int i = notifs.Count - 1; i >= 0; i--)
            {
                notifs[i].Schedule();
            }
            timer = 1f;
        }
    }

    public static void BuildCustomNotification(int _id, string _title, string _body, TimeSpan _delay)
    {
        NotificationBuilder builder = new NotificationBuilder(_id, _title, _body);
        //The vibrate is set to empty so no vibrate on the notification
        builder.setVibrate(new long[] { }).setAlertOnlyOnce(true)
        .setDelay(_delay)
        .setSmallIcon("ic_stat_fastfood")
        .setLargeIcon("ic_launcher")
        .setAutoCancel(true)
        .setGroup("com.fendalor.kawaiikitchen.DEFAULT")
        .setColor("#FF8C0A")
        .setId(_id)
        .setTitle(_title)
        .setBody(_body);

        AndroidNotifications.scheduleNotification(builder.build());
    }

    public static void CustomizedNotification()
    {
        int id = 1;
        //The title of the Notification
        string title = "New notification";
        //The body of the Notification
        string body = "You have some unfinished business!";
        //Time in which the Notification should appear
        TimeSpan delay = new TimeSpan(0, 0, 3);

        NotificationBuilder builder = new NotificationBuilder(id, title, body);

        //The vibrate is set to empty so no vibrate on the notification
        builder.setVibrate(new long[] { })
        //This will also make all notifications appear on the status bar of the device but without an icon in that bar
        .setTicker("New notification from your app!")
        //Has the default sound, vibrate and lights
        .setDefaults(NotificationBuilder.DEFAULT_ALL)
        //Setting that the notification will only show once even if the app is in the background
        .setAlertOnlyOnce(true)
        //The delay for when the notification should be shown
        .setDelay(delay)
        //This causes the notification to remain until responded to
        .setAutoCancel(true)
        //Notifies can be grouped
        .setGroup("Group 1")
        //Sets a color to the notification
        .setColor("#B30000");

        AndroidNotifications.scheduleNotification(builder.build());
    }

    public static void RepetitiveNotification()
    {
        int id = 1;
        //The title of the Notification
        string title = "New repeating notification";
        //The body of the Notification
        string body = "You have some unfinished business!";
        //Time in which the Notification should appear
        TimeSpan delay = new TimeSpan(0, 5, 0);
        //Time for when the notification shows up again
        TimeSpan interval = new TimeSpan(0, 10, 0);

        NotificationBuilder builder = new NotificationBuilder(id, title, body);

        builder.setVibrate(new long[] { })
        .setDelay(delay)
        //This will make the notification repeat
        .setRepeating(true)
        //The time before the notification repeats
        .setInterval(interval);

        AndroidNotifications.scheduleNotification(builder.build());
    }

    public static void CustomIconsAndSound()
    {
        int id = 1;
        string title = "Custom icon and sound";
        string body = "You have some unfinished business!";
        TimeSpan delay = new TimeSpan(0, 5, 0);

        NotificationBuilder builder = new NotificationBuilder(id, title, body);

        builder.setVibrate(new long[] { })
        .setDelay(delay)
        //The icon that will be set on the notificaiton (small one)
        .setSmallIcon("mySmallIcon")
        //The icon set next to the small one (bigger)
        .setLargeIcon("myLargeIcon")
        //Sound that will play when the notification shows up
        .setSound("mySound");
        AndroidNotifications.scheduleNotification(builder.build());
    }

    public static void ScheduleCreatedInEditor(string notificationName)
    {
        NotificationBuilder builder = AndroidNotifications
        .GetNotificationBuilderByName(notificationName);
        Debug.Log("#### BUILDER CREATED");
        if (builder != null)
        {
            AndroidNotifications.scheduleNotification(builder.build());
            Debug.Log("#### NOTIFICATION SCHEDULED ");
        }
        else
        {
            Debug.LogError("Notification with name " + notificationName + " wasn't found");
        }
    }

    public static void CancelAll()
    {
        AndroidNotifications.cancelAll();
        DebugErase();
        foreach (NotificationInstance noti in notifs)
        {
            noti.DeSchedule(true);
        }
    }

    public static void ClearAll()
    {
        AndroidNotifications.clearAll();
        foreach (NotificationInstance noti in notifs)
        {
            noti.scheduled = false;
        }
        DebugErase();
    }

    public static void CancelOne(int _id)
    {
        AndroidNotifications.cancelNotification(_id);
        NotificationsManager.DebugAdd("DESCHEDULE " + _id);
    }


    public static void DebugAdd(string _message)
    {
#if UNITY_EDITOR
        Debug.Log(_message);
#endif
    }
    public static void DebugErase()
    {

    }

}
