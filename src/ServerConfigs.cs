/*
 * Static registry for remotely configurable values. Typed variables register themselves by key in
 * a shared dictionary. A lazily built provider list, holding only a Firebase provider here, is
 * initialized and polled through TryConnect. GetVar returns the variable already stored for a key,
 * or builds one that registers itself. Callbacks added with RegisterCallback go into a multicast
 * delegate that OnProcessed fires.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public static class ServerConfigs
{
    public enum ProviderType {
        /// <summary>
        /// Firebase takes the implicit value 0, which the variable classes use directly as an array
        /// index; None and Any lie far outside that range and act only as filters.
        /// </summary>
        Firebase, None = 100, Any = 101,
    };
    private static Dictionary<string, ServerVar> m_serverVars;
    public static Dictionary<string, ServerVar> serverVars
    {
        get {
            if (m_serverVars == null) {
                m_serverVars = new Dictionary<string, ServerVar>(500);;
            }
            return m_serverVars;
        }
    }

    private static List<ServerProvider> m_providers;
    public static List<ServerProvider> providers
    {
        get {
            if (m_providers == null) {
                m_providers = new List<ServerProvider>(4) {
                    new ServerProvider_Firebase(),
                };
            }
            return m_providers;
        }
    }

    private static Action onProcessed;

    public static void Initialize() {
        foreach(ServerProvider serverProvider in providers) {
            serverProvider.Initialize();
        }
    }

    public static void RegisterVar(ServerVar _variable) {
        // Dictionary.Add throws ArgumentException when the key is already present, so each key can
        // be registered only once; the GetVar overloads check for the key first.
        serverVars.Add(_variable.key, _variable);
    }

    public static ServerInt GetVar(string _key, int _default, ProviderType _type = ProviderType.Any) {
        ServerInt val;
        if (serverVars.ContainsKey(_key)) {
            // If the key was registered with a different variable type, as yields null, and the
            // caller gets null instead of a new variable.
            val = serverVars[_key] as ServerInt;
        } else {
            val = new ServerInt(_key, _default, _type);
        }
        return val;
    }

    public static ServerBool GetVar(string _key, bool _default, ProviderType _type = ProviderType.Any) {
        ServerBool val;
        if (serverVars.ContainsKey(_key)) {
            val = serverVars[_key] as ServerBool;
        } else {
            val = new ServerBool(_key, _default, _type);
        }
        return val;
    }

    public static ServerFloat GetVar(string _key, float _default, ProviderType _type = ProviderType.Any) {
        ServerFloat val;
        if (serverVars.ContainsKey(_key)) {
            val = serverVars[_key] as ServerFloat;
        } else {
            val = new ServerFloat(_key, _default, _type);
        }
        return val;
    }

    public static ServerString GetVar(string _key, string _default, ProviderType _type = ProviderType.Any) {
        ServerString val;
        if (serverVars.ContainsKey(_key)) {
            val = serverVars[_key] as ServerString;
        } else {
            val = new ServerString(_key, _default, _type);
        }
        return val;
    }

    public static void RegisterCallback(Action _callback) {
        onProcessed += _callback;
        foreach (ServerProvider serverProvider in providers) {
            // Besides being stored for later OnProcessed calls, the callback runs at once, one
            // time for each provider whose getFirst is set.
            if (serverProvider.getFirst) {
                _callback.Invoke();
            }
        }
    }

    public static void TryConnect() {
        foreach (ServerProvider serverProvider in providers) {
            serverProvider.TryConnect();
        }
    }

    public static void OnProcessed(ProviderType _provider) {
        // The provider argument is ignored; every registered callback runs whichever provider
        // finished.
        onProcessed?.Invoke();
    }
}
