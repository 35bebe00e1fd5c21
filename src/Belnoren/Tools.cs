using System;

namespace Belnoren
{
	public static class Tools
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Unix time in seconds, the clock QuestController's windows and the analytics sessions are
		/// counted in.
		/// </summary>
		public static long NowSeconds()
		{
			return (long)(DateTime.UtcNow - epoch).TotalSeconds;
		}

		/// <summary>
		/// Days since 1970-01-01 by the local date, so the count changes at local midnight, as the
		/// daily store packs and the monthly event expect.
		/// </summary>
		public static long NowDays()
		{
			return (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
		}

		/// <summary>
		/// A count of seconds as a clock: "mm:ss" with the minutes running past 59, "hh:mm:ss" with
		/// _hours, and whole days split off in front ("1d 02:03:04") with _days. Below zero it gets
		/// a minus sign.
		/// </summary>
		public static string SecondsToText(int _seconds, bool _hours = false, bool _days = false)
		{
			string sign = _seconds < 0 ? "-" : string.Empty;
			long left = Math.Abs((long)_seconds);
			string text = string.Empty;
			if (_days && left >= 86400)
			{
				text = left / 86400 + "d ";
				left %= 86400;
			}
			if (_hours || text.Length > 0)
			{
				text += (left / 3600).ToString("00") + ":";
				left %= 3600;
			}
			return sign + text + (left / 60).ToString("00") + ":" + (left % 60).ToString("00");
		}
	}
}
