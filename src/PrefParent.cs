/*
 * Groups child Prefs under one key and forwards Save, Erase, Uploaded, dirty checks and Merge to
 * each child. Register gives each child the prefix parent-prefix+key, so stored keys nest. Upload
 * paths nest in the same way as path+key+"/". When atomic is set, one dirty child forces every
 * child into the upload, so the group is sent as a whole.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;

public class PrefParent : Pref
{
    public Dictionary<string, Pref> prefs;
    private bool atomic;

    public PrefParent(string _key, bool _preload=false, string _prefix="", bool _atomic=false)
    {
        key = _key;
        prefs = new Dictionary<string, Pref>();

        // Register reads the prefix, so it must be set before any child is added. A later change
        // does not reach children already registered.
        prefix = _prefix;

        atomic = _atomic;
    }

    public void Register(Pref _pref)
    {
        // A duplicate child key makes Dictionary.Add throw.
        prefs.Add(_pref.key, _pref);
        // This overwrites any prefix the child was built with.
        _pref.prefix = this.prefix+this.key;
    }
    public override void Save()
    {
        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.Save();
        }
    }

    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force=false)
    {
        bool lForce = _force;

        // GetDirtyLight is used only to decide whether to force the group.
        if(atomic)
        {
            foreach(KeyValuePair<string, Pref> pair in prefs)
                lForce = lForce || pair.Value.GetDirtyLight();
        }

        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.UploadReq(_updater, _path+key+"/", lForce);
        }
    }

    public override string ToSaveString()
    {
        return key;
    }

    public override bool GetDirty()
    {
        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            // Returns at the first dirty child.
            if(pair.Value.GetDirty())
                return true;
        }
        return false;
    }
    public override void SetDirty(bool _value, bool _deferred)
    {
        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.SetDirty(_value, _deferred);
        }
    }

    /// <summary>
    /// Expects a dictionary keyed by child key. A child missing from the server data is marked
    /// dirty so it gets uploaded.
    /// </summary>
    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        Dictionary<string, object> server_content = (Dictionary<string, object>) _value;

        // Starts at 2 and adds each merged child's result, so two PrefLong children give 6.
        int count = 2;

        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            if(server_content.ContainsKey(pair.Key))
            {
                object value = server_content[pair.Key];
                count += prefs[pair.Key].Merge(value, _syncState, _override);
            }
            else
                prefs[pair.Key].SetDirty(true, false);
        }

        return count;
    }

    public override void Erase()
    {
        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.Erase();
        }
    }

    public override void Uploaded()
    {
        // The base handling runs before any child is notified.
        base.Uploaded();
        foreach(KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.Uploaded();
        }
    }
}
