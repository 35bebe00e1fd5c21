/*
 * Keeps a long setting in SecurePlayerPrefs under prefix+key, reads it lazily on the first access
 * to content, and reconciles it with a server value according to its merge mode. In Incremental
 * mode the value is split into a base, stored under "base_"+key, and a local delta in m_content.
 * content returns their sum, Uploaded folds the delta into the base, and SetValue stores the new
 * value minus the base. Writes happen at once or wait for Save. The dirty flags from Pref decide
 * whether UploadReq adds the value to the upload dictionary.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;

public class PrefLong : Pref
{
    public long defaultContent;
    public PrefLong(string _key, MergeType _merge, long _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;

        merge = _merge;

        // Reading content here forces the stored values to load during construction rather than on
        // first use.
        if(_preload)
            _ = content;
    }
    public long content
    {
        get
        {
            if(!loaded)
            {
                m_content = SecurePlayerPrefs.GetLong(prefix+key, defaultContent);
                if(merge == MergeType.Incremental)
                    m_base = SecurePlayerPrefs.GetLong(prefix+"base_"+key, 0);

                loaded = true;
                GetDirty();
            }

            // For example, base 100 and delta 5 read as 105.
            if(merge == MergeType.Incremental)
                return m_content+m_base;
            else
                return m_content;
        }
    }
    /// <summary>
    /// Only the delta is written here. The Incremental base is written only by Uploaded and Merge.
    /// </summary>
    public override void Save()
    {
        if(deferred)
        {
            deferred = false;

            SecurePlayerPrefs.SetLong(prefix+key, m_content);
            SaveDirty();
        }
    }
    /// <summary>
    /// Example: base 100 and delta 5 become base 105 and delta 0, so content stays 105. Modes other
    /// than Incremental do nothing here.
    /// </summary>
    public override void Uploaded()
    {
        if(merge == MergeType.Incremental)
        {
            if(!loaded)
                _ = content;

            m_base += m_content;
            m_content = 0;
            if(m_base<0)
                m_base=0;

            SecurePlayerPrefs.SetLong(prefix+"base_"+key, m_base);
            SecurePlayerPrefs.SetLong(prefix+key, m_content);
        }
    }

    /// <summary>
    /// The single | evaluates both sides, so GetDirty runs even when _force is true.
    /// </summary>
    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force=false)
    {
        if(GetDirty() | _force)
            _updater[_path+key] = content;
    }

    public void SetValue(long _value, bool _deferred=false)
    {
        if(!loaded)
            _ = content;
            
        // The comparison uses the effective value, so setting an equal value writes nothing and
        // leaves the dirty state unchanged.
        if(_value!=((merge==MergeType.Incremental)?m_content+m_base:m_content))
        {
            hasKey = true;
            checkedKey = true;
            // Example: with base 100, setting 130 stores a delta of 30.
            m_content = (merge==MergeType.Incremental)?_value-m_base:_value;
            
            deferred = _deferred;
            if(!_deferred)
                SecurePlayerPrefs.SetLong(prefix+key, m_content);

            SetDirty(true, _deferred);
        }
    }
    public override string ToSaveString()
    {
        return key+"\n" + content.ToString()+"\n";
    }

    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override=false)
    {
        // The server value must be a boxed long, or this cast throws.
        long globalContent = (long) _value;

        if(!loaded)
            _ = content;

        if(_override || merge == MergeType.Server)
        {
            
            if(merge == MergeType.Incremental)
            {
                // The server total becomes the new base, and the local delta is discarded.
                m_base = globalContent;
                
                m_content = 0;

                SecurePlayerPrefs.SetLong(prefix+"base_"+key, m_base);
                SecurePlayerPrefs.SetLong(prefix+key, m_content);
            }
            else
                SetValue(globalContent, true);
        }
        else if(merge == MergeType.Greater)
        {
            // The larger value wins. Local 7 against server 9 gives 9.
            SetValue((content>=globalContent)?content:globalContent, true);
        }
        else if(merge == MergeType.Lower)
        {
            SetValue((content<=globalContent)?content:globalContent, true);
        }
        else if(merge == MergeType.BoatLower)
        {
            // A non-negative value beats a negative one, and those cases write at once. When both
            // are non-negative the server value is taken; when both are negative the local one is
            // kept. Example: local 3 against server -1 stays 3.
            if(content>=0 && globalContent<0)
                SetValue(content, false);
            else if(content<0 && globalContent>=0)
                SetValue(globalContent, false);
            else
                SetValue((content>=0)? globalContent : content, true);
        }
        else if(merge == MergeType.Incremental)
        {
            if(!loaded)
                _ = content;

            // The base is replaced by the server value only when the local save count is not ahead
            // of the server's. The local delta is kept either way.
            if(SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content && SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                m_base = globalContent;

            // important! save base always. It has been already added to the content we want to preserve
            SecurePlayerPrefs.SetLong(prefix+"base_"+key, m_base);
        }
        else if(merge == MergeType.Local)
        {
            // Local mode accepts the server value only when nothing is stored locally.
            if(!HasKey())
                SetValue(globalContent, true);
        }
        else if(merge == MergeType.UploadChanges)
        {
            // UploadChanges accepts the server value only if nothing changed locally since the
            // last upload.
            if(!GetDirty())
                SetValue(globalContent, true);
        }

        // After merging, the value stays dirty, and will be uploaded, exactly when the effective
        // value still differs from the server's.
        SetDirty( globalContent !=((merge==MergeType.Incremental)?m_content+m_base:m_content), false);
        return 2;
    }
    public override void Erase()
    {
        if(merge == MergeType.Incremental)
            m_base = 0;

        m_content = defaultContent;
        base.Erase();
    }

    private long m_content;
    private long m_base;
}
