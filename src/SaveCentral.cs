using System;
using System.Collections.Generic;

/// <summary>
/// Registry of the prefs that are saved and merged as the player's progress, keyed by their key.
/// Initialize loads them all: the options first, then the game's stats.
/// </summary>
public static class SaveCentral
{
	/// <summary>
	/// How the local save stands against the server's, told to every merge: Same when both counts
	/// match, Server when the server's is ahead, Local when the local one is.
	/// </summary>
	public enum SyncState
	{
		Same,
		Server,
		Local
	}

	/// <summary>
	/// Raised after a merge with the server's save, with the state it was made in.
	/// </summary>
	public static event Action<SyncState> onMerge;

	/// <summary>
	/// Saves made on this device, and the count the server had at the last merge.
	/// </summary>
	public static PrefInt saveCount = new PrefInt("savecentral_saveCount", Pref.MergeType.Local, 0);
	public static PrefInt saveCountServer = new PrefInt("savecentral_saveCountServer", Pref.MergeType.Local, 0);

	public static bool initialized;

	static Dictionary<string, Pref> prefs = new Dictionary<string, Pref>(128);

	/// <summary>
	/// Runs once: Options and GeneralStats create and register their prefs, which nothing else
	/// does. GeneralStats needs GameControl and QuestController to exist.
	/// </summary>
	public static void Initialize()
	{
		if (initialized)
			return;
		Options.Initialize();
		GeneralStats.LoadPrefs();
		initialized = true;
	}

	/// <summary>
	/// A pref registered again under the same key takes the place of the earlier one.
	/// </summary>
	public static void AddPref(Pref _pref)
	{
		prefs[_pref.key] = _pref;
	}

	/// <summary>
	/// The registered pref with this key, or null.
	/// </summary>
	public static Pref GetPref(string _key)
	{
		Pref pref;
		return prefs.TryGetValue(_key, out pref) ? pref : null;
	}
}
