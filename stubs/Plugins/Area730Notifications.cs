// Stand-in for the Area730 Android local notifications plug-in: not the plug-in and no device; only the members
// the game's scripts call. Scheduled notifications are kept in AndroidNotifications.scheduled (one per id, a new
// one replaces the old as on Android) and printed through Host.Print; cancel and clear remove them.
using System;
using System.Collections.Generic;
using StandIn;

namespace Area730.Notifications
{
	/// A built notification, as handed to AndroidNotifications.scheduleNotification.
	public class Notification
	{
		internal int id;
		internal string title, body;
		internal bool repeating;
		internal TimeSpan delay, interval;

		internal Notification Copy() => (Notification)MemberwiseClone();

		public override string ToString()
		{
			return "id=" + id + " in " + (long)delay.TotalSeconds + "s" + (repeating ? " every " + (long)interval.TotalSeconds + "s" : "")
				+ " \"" + title + "\" \"" + body + "\"";
		}
	}

	public class NotificationBuilder
	{
		public const int DEFAULT_ALL = -1;

		readonly Notification n = new Notification();

		public NotificationBuilder(int id, string title, string body)
		{
			n.id = id;
			n.title = title;
			n.body = body;
		}

		public NotificationBuilder setId(int id) { n.id = id; return this; }
		public NotificationBuilder setTitle(string title) { n.title = title; return this; }
		public NotificationBuilder setBody(string body) { n.body = body; return this; }
		// What only changes how a notification looks or sounds on the phone is not kept.
		public NotificationBuilder setTicker(string ticker) => this;
		public NotificationBuilder setDelay(TimeSpan delay) { n.delay = delay; return this; }
		public NotificationBuilder setRepeating(bool repeating) { n.repeating = repeating; return this; }
		public NotificationBuilder setInterval(TimeSpan interval) { n.interval = interval; return this; }
		public NotificationBuilder setVibrate(long[] pattern) => this;
		public NotificationBuilder setDefaults(int defaults) => this;
		public NotificationBuilder setAlertOnlyOnce(bool once) => this;
		public NotificationBuilder setAutoCancel(bool autoCancel) => this;
		public NotificationBuilder setSmallIcon(string icon) => this;
		public NotificationBuilder setLargeIcon(string icon) => this;
		public NotificationBuilder setSound(string sound) => this;
		public NotificationBuilder setGroup(string group) => this;
		public NotificationBuilder setColor(string color) => this;

		/// A copy, so the builder may be changed and built again.
		public Notification build()
		{
			return n.Copy();
		}
	}

	public static class AndroidNotifications
	{
		public static readonly List<Notification> scheduled = new List<Notification>();

		public static void scheduleNotification(Notification notification)
		{
			scheduled.RemoveAll(x => x.id == notification.id);
			scheduled.Add(notification);
			Host.Print("Notification: scheduled " + notification);
		}

		public static void cancelNotification(int id)
		{
			int removed = scheduled.RemoveAll(x => x.id == id);
			Host.Print("Notification: cancelled id=" + id + (removed == 0 ? " (none scheduled)" : ""));
		}

		public static void cancelAll()
		{
			scheduled.Clear();
			Host.Print("Notification: cancelled all");
		}

		/// Nothing is ever shown without a device, so clearing the shown ones leaves none either way.
		public static void clearAll()
		{
			scheduled.Clear();
			Host.Print("Notification: cleared all");
		}

		/// Notifications made in the plug-in's editor window: there are none here.
		public static NotificationBuilder GetNotificationBuilderByName(string name)
		{
			return null;
		}
	}
}
