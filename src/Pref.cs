using SecPlayerPrefs;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for a locally stored value that tracks a dirty flag and merges with a cloud value by its
/// MergeType.
/// </summary>
public class Pref
{
    public enum MergeType
    {
        //Increment if needed
        Greater,

        //Addition of all values
        Incremental,

        //Addition of all values
        IncrementalBoth,

        //Always local, don't merge
        Local,

        Lower,

        //Respect especial rules for unlocks (ingredients, recipes and geyser)
        SpecialUnlock,

        //Always uses server's value
        Server,

        //Local unless the content wasn't modified since the last upload, then always server
        UploadChanges,

        //Like lower, but respects boat states
        BoatLower,

        //Lower, but if one state is -1, override it
        Tutorial,

        PriorityServer,
        AbosuleGreater
    }

    public string prefix = "";
    public string key;
    protected bool checkedKey;
    public bool hasKey;
    public bool modified;
    private bool modifiedLoaded;
    protected bool loaded;
    public MergeType merge;
    protected bool deferred = false;

    /// <summary>
    /// Save this instance.
    /// </summary>
    public virtual void Save()
    {

    }

    /// <summary>
    /// Checks if PlayerPrefs has specific key
    /// </summary>
    /// <returns></returns>
    public bool HasKey()
    {
        // The key lookup is cached; Erase clears the cache so the next call checks storage again.
        if (!checkedKey)
        {
            hasKey = SecurePlayerPrefs.HasKey(prefix + key);
            checkedKey = true;
        }
        return hasKey;
    }


    public virtual void Uploaded()
    {

    }

    public virtual bool GetDirty()
    {
        if (!modifiedLoaded)
        {
            // The dirty flag lives in plain PlayerPrefs under key + "_mod", without the prefix,
            // while the value uses the secure store.
            modified = PlayerPrefs.GetInt(key + "_mod", 0) != 0;
            modifiedLoaded = true;
        }
        return modified;
    }

    public virtual bool GetDirtyLight()
    {
        // Local and Server values are never reported as dirty here, because local changes to them
        // are never pushed.
        return GetDirty() && merge != Pref.MergeType.Local && merge != Pref.MergeType.Server;
    }

    public virtual void SaveDirty()
    {
        PlayerPrefs.SetInt(key + "_mod", modified ? 1 : 0);
    }

    /// <summary>
    /// Add UploadInfo this instance.
    /// </summary>
    public virtual void UploadReq(Dictionary<string, System.Object> _updater, string _path, bool _force = false)
    {

    }

    public virtual void SetDirty(bool _value, bool _deferred)
    {
        // Loads the stored flag first; from here the in-memory flag is the one GetDirty reports.
        GetDirty();
        if (modified != _value)
        {
            modified = _value;
            // A deferred change updates only the in-memory flag; SaveDirty writes it later during
            // Save.
            if (!_deferred)
                PlayerPrefs.SetInt(key + "_mod", _value ? 1 : 0);
        }
    }

    public virtual string ToSaveString()
    {
        return "";
    }

    /// <summary>
    /// merges the specified _value.
    /// </summary>
    public virtual int Merge(System.Object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        // Every leaf merge returns 2; the array types add these up.
        return 2;
    }

    public virtual void Erase()
    {
        checkedKey = false;
        loaded = false;
        // Marking deferred makes the next Save write the reset default.
        deferred = true;
    }
}
