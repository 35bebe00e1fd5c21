using System.Globalization;
using UnityEngine;

namespace SecPlayerPrefs
{
	/// <summary>
	/// The prefs' store, kept in the plainest form over PlayerPrefs: ints, floats and strings as they
	/// are, a long as its decimal text.
	/// </summary>
	public static class SecurePlayerPrefs
	{
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, defaultValue) : defaultValue;
		}

		/// <summary>
		/// A null value removes the key, so reading it back gives the caller's default again (the
		/// prefs use null for "no id").
		/// </summary>
		public static void SetString(string key, string value)
		{
			if (value == null)
				PlayerPrefs.DeleteKey(key);
			else
				PlayerPrefs.SetString(key, value);
		}

		public static long GetLong(string key, long defaultValue = 0)
		{
			long value;
			if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return value;
			return defaultValue;
		}

		public static void SetLong(string key, long value)
		{
			PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
