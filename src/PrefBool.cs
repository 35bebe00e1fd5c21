/*
 * Keeps a boolean setting in SecurePlayerPrefs as 1 or 0 under prefix+key and loads it lazily on
 * the first read of content. SetValue and Merge change the value and set the inherited dirty flag,
 * which decides whether UploadReq includes the value. Deferred changes stay in memory until Save
 * writes them together with the dirty flag.
 */
using SecPlayerPrefs;
using System.Collections.Generic;
using UnityEngine;

public class PrefBool : Pref
{

    public bool defaultContent;
    private bool m_content;

    public bool content
    {
        get
        {
            if (!loaded)
            {
                // The stored dirty flag is loaded at the same time, so later SetDirty calls
                // compare against the persisted state.
                m_content = SecurePlayerPrefs.GetInt(prefix + key, defaultContent ? 1 : 0) != 0;
                loaded = true;
                GetDirty();
            }
            return m_content;
        }
    }

    public PrefBool(string _key, MergeType _merge, bool _default = false, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;
        merge = _merge;

        if (_preload)
        {
            // Reads content only to force the load now instead of on first use.
            bool load = content;
        }
    }

    /// <summary>
    /// Save this instance.
    /// </summary>
    public override void Save()
    {
        // Writes only if a deferred SetValue or Erase left state unwritten, so Save after Erase
        // stores defaultContent.
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetInt(prefix + key, m_content ? 1 : 0);
            SaveDirty();
        }
       
    }

    /// <summary>
    /// Add UploadInfo this instance.
    /// </summary>
    public override void UploadReq(Dictionary<string, System.Object> _updater, string _path, bool _force = false)
    {
        if (GetDirty() || _force)
            _updater[_path + key] = content;
    }

    public void SetValue(bool _value, bool _deferred = false)
    {
        if (!loaded)
        {
            bool load = content;
        }
        // Setting the same value does nothing: nothing is written and the dirty flag is unchanged.
        if (_value != m_content)
        {
            hasKey = true;
            checkedKey = true;
            m_content = _value;
            deferred = _deferred;
            if (!_deferred)
            {
                SecurePlayerPrefs.SetInt(prefix + key, m_content ? 1 : 0);
            }
            SetDirty(true, _deferred);
        }
    }

    public override string ToSaveString()
    {
        return key + "\n" + (content ? "1" : "0") + "\n";
    }

    /// <summary>
    /// Merge the specified _value.
    /// </summary>
    public override int Merge(System.Object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        bool value = (bool)_value;
        // Override and Server take the remote value, Greater keeps true if either side is true,
        // Lower keeps false if either side is false, and Local adopts the remote value only when
        // no key is stored. Changes are deferred until Save.
        if (_override || merge == MergeType.Server)
        {
            SetValue(value, true);
        }
        else if (merge == MergeType.Greater)
        {
            SetValue(content || value, true);
        }
        else if (merge == MergeType.Lower)
        {
            SetValue(content && value, true);
        }
        else if (merge == MergeType.Local && !HasKey())
        {
            SetValue(value, true);
        }
        // The dirty flag is then written at once whenever the local value differs from the remote
        // one. For example, Greater with local true and remote false keeps true and marks it dirty
        // so it uploads.
        SetDirty(value != m_content, false);
        return 2;
    }

    public override void Erase()
    {

        m_content = defaultContent;
        base.Erase();
    }

}
