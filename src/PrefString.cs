/*
 * Stores a string setting in SecurePlayerPrefs with lazy loading and either immediate or deferred
 * writes. Values are URL-escaped in ToSaveString and unescaped when merging server data. Server or
 * override mode takes the server value. Local takes it only when no key is stored, and
 * UploadChanges only when the value is not dirty. Every other mode takes the server value.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;

public class PrefString : Pref
{
    private string defaultContent;
    public PrefString(string _key, MergeType _merge, string _default, bool _preload = false, string _prefix="")
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        prefix = _prefix;
        defaultContent = _default;

        merge = _merge;

        if(_preload)
            _ = content;
    }

    public string content
    {
        get
        {
            if(!loaded)
            {
                m_content = SecurePlayerPrefs.GetString(prefix+key, defaultContent);
                loaded = true;
                GetDirty();
            }
            return m_content;
        }
    }

    public override void Save()
    {
        if(deferred)
        {
            deferred = false;


            SecurePlayerPrefs.SetString(prefix+key, m_content);
            SaveDirty();
        }
    }
    public override void UploadReq(Dictionary<string, object> _updater, string _path, bool _force=false)
    {
        if(GetDirty() | _force)
            _updater[_path+key] = content;
    }

    public void SetValue(string _value, bool _deferred=false)
    {
        if(!loaded)
            _ = content;

        // String != compares by value, so setting an identical string writes nothing.
        if(_value!=m_content)
        {

            hasKey = true;
            checkedKey = true;
            m_content = _value;

            deferred = _deferred;
            if(!_deferred)
                SecurePlayerPrefs.SetString(prefix+key, m_content);

            SetDirty(true, _deferred);
        }
    }

    public override string ToSaveString()
    {
        // Escaping keeps a newline inside the value from breaking the key/value line layout.
        return key+"\n" + WWW.EscapeURL(content)+"\n";
    }

    public override int Merge(object _value, SaveCentral.SyncState _syncState, bool _override=false)
    {
        // The server sends escaped text, as ToSaveString produces.
        string server_content = WWW.UnEscapeURL((string)_value);

        if(_override || merge == MergeType.Server)
        {
            SetValue(server_content, true);
        }
        else
        {
            // Local takes the server's value only when it has none; UploadChanges only when not
            // changed since the last upload.
            if((merge != MergeType.Local || !HasKey()) && (merge != MergeType.UploadChanges || !GetDirty()))
                SetValue(server_content, true);
        }

        // For example, Local mode keeping "a" against server "b" leaves the value dirty, so "a" is
        // uploaded later.
        SetDirty(server_content != m_content, false);
        return 2;
    }

    public override void Erase()
    {
        // The value is reset in memory before the base erase runs.
        m_content = defaultContent;
        base.Erase();
    }

    private string m_content;
}
