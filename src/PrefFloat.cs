/*
 * Keeps a float setting in SecurePlayerPrefs and loads it lazily. For Incremental merge the value
 * is split into m_base, stored under "base_"+key, and m_content, a local delta; content returns
 * their sum. SetValue turns a target total into a delta, Uploaded folds the delta into the base,
 * and Merge applies the rule chosen by the merge type and then sets the dirty flag that UploadReq
 * checks.
 */
using SecPlayerPrefs;
using System.Collections.Generic;
using UnityEngine;

public class PrefFloat : Pref {

    public float defaultContent;
    private float m_content;
    /// <summary>
    /// Used only with Incremental; stays 0 for other merge types.
    /// </summary>
    private float m_base;

    public float content
    {
        get
        {
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetFloat(prefix + key, defaultContent);
                if (merge == MergeType.Incremental)
                    m_base = SecurePlayerPrefs.GetFloat(prefix + "base_" + key, 0);

                loaded = true;
            }
            // For example, a base of 10 and a delta of 2.5 read as 12.5.
            if (merge == MergeType.Incremental)
                return m_content + m_base;
            else
                return m_content;
        }
    }

    public PrefFloat(string _key, MergeType _merge, float _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;
        merge = _merge;

        if (_preload)
        {
            float load = content;
        }
    }

    /// <summary>
    /// Save this instance.
    /// </summary>
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetFloat(prefix + key, m_content);
            SaveDirty();
        }
    }

    public override void Uploaded()
    {
        if (merge == MergeType.Incremental)
        {
            if (!loaded)
            {
                float load = content;
            }
            // Folding moves the delta into the base: base 10 and delta 2.5 become base 12.5 and
            // delta 0. A negative base is raised to 0, and both keys are written at once whatever
            // the deferred flag says.
            m_base += m_content;
            m_content = 0;
            if (m_base < 0)
                m_base = 0;
            SecurePlayerPrefs.SetFloat(prefix + "base_" + key, m_base);
            SecurePlayerPrefs.SetFloat(prefix + key, m_content);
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

    public void SetValue(float _value, bool _deferred = false)
    {
        if (!loaded)
        {
            float load = content;
        }
        // Incremental compares against the total; an equal value changes nothing.
        if (_value != (merge != MergeType.Incremental ? m_content : m_content + m_base))
        {
            hasKey = true;
            checkedKey = true;
            // Incremental stores only the difference: with base 10 and target 15, m_content
            // becomes 5.
            m_content = merge != MergeType.Incremental ? _value : _value - m_base;
            deferred = _deferred;

            if (!_deferred)
            {
                SecurePlayerPrefs.SetFloat(prefix + key, m_content);
            }
            SetDirty(true, _deferred);
        }
    }

    public override string ToSaveString()
    {
        // Always five decimals, formatted with the current culture's decimal separator.
        return key + "\n" + content.ToString("0.00000") + "\n";
    }

    /// <summary>
    /// Merge the specified _value.
    /// </summary>
    public override int Merge(System.Object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        // Accepts only a long or a double; any other boxed type throws InvalidCastException.
        float value = _value is long ? (long)_value : (float)(double)_value;

        if (!loaded)
        {
            float load = content;
        }

        if (_override || merge == MergeType.Server)
        {
            if (merge == MergeType.Incremental)
            {
                // An override or Server merge of an Incremental value makes the remote number the
                // new base, drops the local delta, and writes both keys at once.
                m_base = value;
                m_content = 0;
                SecurePlayerPrefs.SetFloat(prefix + "base_" + key, m_base);
                SecurePlayerPrefs.SetFloat(prefix + key, m_content);
            }
            else
                SetValue(value, true);
        }
        else if (merge == MergeType.Greater)
        {
            SetValue(Mathf.Max(content, value), true);
        }
        else if (merge == MergeType.Incremental)
        {
            if (!loaded)
            {
                float load = content;
            }

            // Incremental adopts the remote base only when the local save count is not above the
            // server's. The local delta is kept either way, so a remote value of 20 with a delta
            // of 3 reads as 23.
            if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content && SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
            {
                m_base = value;
            }
            SecurePlayerPrefs.SetFloat(prefix + "base_" + key, m_base);
        }
        else if (merge == MergeType.Local && !HasKey())
        {
            SetValue(value, true);
        }
        //Since an Upload Changes modified value is sent to the server before Save()
        //we need to have a lower priority than Save for uploads
        else if(merge == MergeType.UploadChanges && !GetDirty())
        {
            SetValue(value, true);
        }        

        // The value is marked dirty, and the flag is written at once, when the remote number
        // differs from the resulting local value (the total for Incremental).
        SetDirty(value != (merge != MergeType.Incremental ? m_content : m_content + m_base), false);
        return 2;
    }

    public override void Erase()
    {
        // Clearing the base makes an Incremental value read back as defaultContent.
        if (merge == MergeType.Incremental)
            m_base = 0;
        m_content = defaultContent;
        base.Erase();
    }
}
