/*
 * Groups a fixed number of PrefBool elements stored under key_0, key_1 and so on, each with the
 * same merge rule, default and preload setting. Save, Erase, upload and dirty handling fan out to
 * every element. Uploads nest elements under path+key+"/". ToSaveString writes the key, the
 * element count and then each element's own key and value lines. Merge expects a dictionary keyed
 * by those sub-keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefBoolArray : Pref
{
    public PrefBool[] prefs;

    public PrefBoolArray(string _key, MergeType _merge, bool _default, int _length, bool _preload = false)
    {
        key = _key;
        // The length is fixed here; the sub-key suffix of each element is its index.
        prefs = new PrefBool[_length];
        for (int p = 0; p < _length; p++)
        {
            prefs[p] = new PrefBool(_key + "_" + p, _merge, _default, _preload);
        }
    }

    public override void Save()
    {
        for (int p = 0; p < prefs.Length; p++)
        {
            prefs[p].Save();
        }
    }

    /// <summary>
    /// Add UploadInfo this instance.
    /// </summary>
    public override void UploadReq(Dictionary<string, System.Object> _updater, string _path, bool _force = false)
    {
        for (int p = 0; p < prefs.Length; p++)
        {
            prefs[p].UploadReq(_updater, _path + key + "/", _force);
        }
    }

    public override string ToSaveString()
    {
        string str = key + "\n" + prefs.Length + "\n";
        for (int p = 0; p < prefs.Length; p++)
        {
            str += prefs[p].ToSaveString();
        }
        return str;
    }

    /// <summary>
    /// Dirty if any element is dirty; the scan stops at the first dirty element.
    /// </summary>
    public override bool GetDirty()
    {
        for (int p = 0; p < prefs.Length; p++)
        {
            if (prefs[p].GetDirty())
                return true;
        }
        return false;
    }

    public override void SetDirty(bool _value, bool _deferred)
    {
        for (int p = 0; p < prefs.Length; p++)
        {
            prefs[p].SetDirty(_value, _deferred);
        }
    }

    public override int Merge(System.Object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        Dictionary<string, System.Object> values = (Dictionary<string, System.Object>)_value;
        // Starts at 2 and adds each merged element's return value, which is 2 for PrefBool, so
        // three matching sub-keys give 8. Missing sub-keys add nothing.
        int count = 2;
        for (int p = 0; p < prefs.Length; p++)
        {
            string subKey = key + "_" + p;
            if (values.ContainsKey(subKey))
            {
                System.Object subValue = values[subKey];
                count += prefs[p].Merge(subValue, _syncState, _override);
            }
            else
            {
                // An element with no remote sub-key is marked dirty and the flag is written at
                // once, so its local value is sent on the next upload.
                prefs[p].SetDirty(true, false);
            }
        }
        return count;
    }

    public override void Erase()
    {
        for (int p = 0; p < prefs.Length; p++)
        {
            prefs[p].Erase();
        }
    }
}
