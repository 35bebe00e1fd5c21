/*
 * Keeps an integer setting in SecurePlayerPrefs, loads it lazily, and offers Add helpers that go
 * through SetValue. Incremental and IncrementalBoth split the value into a stored base under
 * "base_"+key plus a local delta, and Uploaded folds the delta into the base. Incremental treats a
 * negative base as 0 whenever it is read. IncrementalBoth keeps the base's sign, and its SetValue
 * and Merge turn negatives into absolute values in some cases. Merge picks the remote-versus-local
 * rule from the merge type and sync state, then sets the dirty flag that UploadReq checks.
 */
using SecPlayerPrefs;
using System.Collections.Generic;
using UnityEngine;

public class PrefInt : Pref {

    public int defaultContent;
    private int m_content;
    /// <summary>
    /// Used only by Incremental and IncrementalBoth; stays 0 for other merge types.
    /// </summary>
    private int m_base;

    public int content
    {
        get
        {
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetInt(prefix + key, defaultContent);
                if (merge == MergeType.Incremental || merge == MergeType.IncrementalBoth)
                    m_base = SecurePlayerPrefs.GetInt(prefix + "base_" + key, 0);
                GetDirty();
                loaded = true;
            }
            // For example, a base of -4 and a delta of 3 read as -1 under IncrementalBoth but as 3
            // under Incremental, because Incremental clamps the base to 0.
            if (merge == MergeType.IncrementalBoth)
                return m_content + m_base;
            else if(merge == MergeType.Incremental)
                return m_content + Mathf.Clamp(m_base, 0, int.MaxValue);
            else
                return m_content;
        }
    }

    /// <summary>
    /// Add the specified _qty.
    /// </summary>
    /// <param name="_qty">Qty.</param>
    public void Add(int _qty)
    {
        // The new total goes through SetValue with an immediate write; for incremental kinds,
        // SetValue turns it back into a delta.
        SetValue(content + _qty);
    }

    /// <summary>
    /// Add the specified _qty, clamped between _min and _max.
    /// </summary>
    /// <param name="_qty">Qty.</param>
    /// <param name="_min">Min.</param>
    /// <param name="_max">Max.</param>
    public void Add(int _qty, int _min, int _max)
    {
        // The clamp applies to the resulting total: content 8, quantity 5 and range 0 to 10 give
        // 10.
        SetValue(Mathf.Clamp(content + _qty, _min, _max));
    }

    public PrefInt(string _key, MergeType _merge, int _default, bool _preload = false, string _prefix = "")
    {
        key = _key;
        // Only this constructor takes a prefix; all storage keys and the base key use it.
        prefix = _prefix;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;
        merge = _merge;

        if (_preload)
        {
            int load = content;
        }
    }

    public override void Uploaded()
    {        
        if (merge == MergeType.Incremental)
        {
            if (!loaded)
            {
                int load = content;
            }
            // For example, base 7 and delta 3 become base 10 and delta 0; a negative base counts
            // as 0 in the sum.
            m_base = m_content + Mathf.Clamp(m_base, 0, int.MaxValue);
            m_content = 0;
            if (m_base < 0)
                m_base = 0;
            SecurePlayerPrefs.SetInt(prefix + "base_" + key, Mathf.Clamp(m_base, 0, int.MaxValue));
            SecurePlayerPrefs.SetInt(prefix + key, m_content);
        }
        if(merge == MergeType.IncrementalBoth)
        {
            if (!loaded)
            {
                int load = content;
            }
            // IncrementalBoth folds without clamping: base -4 and delta 3 become base -1.
            m_base = m_content + m_base;
            m_content = 0;
            SecurePlayerPrefs.SetInt(prefix + "base_" + key, m_base);
            SecurePlayerPrefs.SetInt(prefix + key, m_content);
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
            SecurePlayerPrefs.SetInt(prefix + key, m_content);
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

    public void SetValue(int _value, bool _deferred = false)
    {
        if (!loaded)
        {
            int load = content;
        }
        if (merge == MergeType.IncrementalBoth)
        {
            if (_value != m_content + m_base)
            {
                // A positive target first makes a negative base positive: base -4 with target 10
                // gives base 4 and delta 6. A target of 0 or below leaves the base as it is, so
                // base -4 with target -1 gives delta 3.
                if (_value > 0)
                {
                    m_base = Mathf.Abs(m_base);
                    SecurePlayerPrefs.SetInt(prefix + "base_" + key, m_base);
                }
                hasKey = true;
                checkedKey = true;
                m_content = _value - m_base;
                deferred = _deferred;

                if (!_deferred)
                {
                    SecurePlayerPrefs.SetInt(prefix + key, m_content);
                }
                SetDirty(true, _deferred);
                return;
            }
        }else if (_value != (merge != MergeType.Incremental ? m_content : m_content + Mathf.Clamp(m_base, 0, int.MaxValue)))
        {
            hasKey = true;
            checkedKey = true;
            // With base 7 and target 12 the delta becomes 5; a negative base counts as 0 in this
            // calculation.
            m_content = merge != MergeType.Incremental ? _value : _value - Mathf.Clamp(m_base, 0, int.MaxValue);
            deferred = _deferred;

            if (!_deferred)
            {
                SecurePlayerPrefs.SetInt(prefix + key, m_content);
            }
            SetDirty(true, _deferred);
        }
    }

    public override string ToSaveString()
    {
        return key + "\n" + content + "\n";
    }

    /// <summary>
    /// Merge the specified _value.
    /// </summary>
    public override int Merge(System.Object _value, SaveCentral.SyncState _syncState, bool _override = false)
    {
        // A long is cast to int unchecked, so values outside the int range wrap. Boxed types other
        // than int or long throw InvalidCastException.
        int value = _value is long ? (int)(long)_value : (int)_value;
        // Marks an IncrementalBoth merge whose remote value is negative while local is positive;
        // the sign is dropped below, and this keeps the value counted as changed.
        bool hadNegative = false;
        if (!loaded)
        {
            int load = content;
        }

        if (_override || merge == MergeType.Server)
        {
            if (merge == MergeType.Incremental)
            {
                m_base = Mathf.Clamp(value, 0, int.MaxValue);
                m_content = 0;
                SecurePlayerPrefs.SetInt(prefix + "base_" + key, Mathf.Clamp(m_base, 0, int.MaxValue));
                SecurePlayerPrefs.SetInt(prefix + key, m_content);
            }
            else if (merge == MergeType.IncrementalBoth)
            {
                m_base = value;
                m_content = 0;
                SecurePlayerPrefs.SetInt(prefix + "base_" + key, m_base);
                SecurePlayerPrefs.SetInt(prefix + key, m_content);
            }
            else
                SetValue(value, true);
        }
        else if (merge == MergeType.Tutorial)
        {
            // If either side is negative the value becomes -1, written at once rather than
            // deferred. Otherwise the larger wins: local 3 and remote 5 give 5.
            if (content < 0 || value < 0)
                SetValue(-1);
            else
                SetValue(Mathf.Max(content, value), true);
        }
        else if (merge == MergeType.PriorityServer)
        {
            // The remote value is taken only when the sync state is Server; otherwise the local
            // value stays.
            if(_syncState == SaveCentral.SyncState.Server)
                SetValue(value, true);
        }
        else if (merge == MergeType.Greater)
        {
            SetValue(Mathf.Max(content, value), true);
        }
        else if (merge == MergeType.AbosuleGreater)
        {
            // The larger magnitude wins with its sign, and ties go to the remote value: local -6
            // and remote 4 keep -6.
            SetValue(Mathf.Abs(content) <= Mathf.Abs(value) ? value : content, true);
        }
        else if (merge == MergeType.Lower)
        {
            SetValue(Mathf.Min(content, value), true);
        }
        else if (merge == MergeType.BoatLower)
        {
            // When exactly one side is negative, the non-negative side wins and is written at
            // once: local 2 and remote -1 keep 2. Same-sign values take the minimum, deferred.
            if (content >= 0 && value < 0)
                SetValue(content);
            else if (content < 0 && value >= 0)
                SetValue(value);
            else
                SetValue(Mathf.Min(content, value), true);
        }
        else if (merge == MergeType.SpecialUnlock)
        {
            // Both negative takes the lower value (-2 and -5 give -5), both positive takes the
            // higher, and mixed signs take the positive side, each written at once. A zero on
            // either side matches no branch and leaves the local value unchanged.
            if (content < 0 && value < 0)
                SetValue(content >= value ? value : content);
            else if (content > 0 && value > 0)
                SetValue(content <= value ? value : content);
            else if (content > 0 && value < 0)
                SetValue(content);
            else if (content < 0 && value > 0)
                SetValue(value);
        }
        else if (merge == MergeType.Incremental)
        {
            if (!loaded)
            {
                int load = content;
            }

            // The remote value becomes the base only for the Same or Server sync states, and the
            // local delta is kept, so a remote 40 with a delta of 2 reads as 42.
            if(_syncState == SaveCentral.SyncState.Same || _syncState == SaveCentral.SyncState.Server)
                m_base = Mathf.Clamp(value, 0, int.MaxValue);
            SecurePlayerPrefs.SetInt(prefix + "base_" + key, Mathf.Clamp(m_base, 0, int.MaxValue));
        }
        else if (merge == MergeType.IncrementalBoth)
        {
            if (!loaded)
            {
                int load = content;
            }

            hadNegative = value < 0 && content > 0;
            // If either side is positive, the remote sign is dropped, and a negative local delta
            // is made positive and written at once. For example, remote -9 with local 3 becomes 9.
            // When both sides are 0 or below, the remote value is kept as it is.
            bool canCompare = content > 0 || value > 0;
            value = canCompare ? Mathf.Abs(value) : value;
            if (_syncState == SaveCentral.SyncState.Same || _syncState == SaveCentral.SyncState.Server)
                m_base = value;
            if(m_content < 0 && canCompare)
            {
                m_content = Mathf.Abs(m_content);
                SecurePlayerPrefs.SetInt(prefix + key, m_content);
            }
            SecurePlayerPrefs.SetInt(prefix + "base_" + key, m_base);

        }
        else if (merge == MergeType.Local && !HasKey())
        {
            SetValue(value, true);
        }

        //Since an Upload Changes modified value is sent to the server before Save()
        //we need to have a lower priority than Save for uploads
        else if (merge == MergeType.UploadChanges && !GetDirty())
        {
            SetValue(value, true);
        }

        // Dirty means the remote value still differs from the local total. For IncrementalBoth,
        // hadNegative forces dirty even when they match: a remote -9 adopted as base 9 with delta
        // 0 sums to 9, yet it is marked dirty so the positive total uploads.
        bool changed = value != (merge != MergeType.Incremental ? m_content : m_content + Mathf.Clamp(m_base, 0, int.MaxValue));
        if (merge == MergeType.IncrementalBoth)
            changed = (hadNegative || value != m_content + m_base);
        SetDirty(changed, false);

        return 2;
    }

    public override void Erase()
    {
        // Clearing the base makes incremental kinds read back as defaultContent.
        if (merge == MergeType.Incremental || merge == MergeType.IncrementalBoth)
            m_base = 0;
        m_content = defaultContent;
        base.Erase();
    }
}
