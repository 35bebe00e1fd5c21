using UnityEngine;
/// <summary>
/// String setting resolved like the other typed variables: first enabled, ready provider in list
/// order, else the default.
/// </summary>
public class ServerString : ServerVar
{
    string defaultContent;
    PrefString[] providerContent;

    public ServerString(string _key, string _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;
        providerReady = new PrefBool[ServerConfigs.providers.Count];
        // Indexed by the ProviderType value, so enum values must equal list positions.
        providerContent = new PrefString[ServerConfigs.providers.Count];
        provider = _type;
        ServerConfigs.RegisterVar(this);
        foreach(ServerProvider ij in ServerConfigs.providers) {
            // Persisted under "cache_" plus provider name and key, with readiness stored
            // separately under "cacheR_".
            providerContent[(int)ij.provider] = new PrefString("cache_"+ij.Name()+"_"+key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)ij.provider] = new PrefBool("cacheR_"+ij.Name()+"_"+key, Pref.MergeType.Local, false, false);
            if (provider == ServerConfigs.ProviderType.Any || provider == ij.provider) {
                if (ij.getFirst) {
                    if (ij.HasValue(key)) {
                        providerContent[(int)ij.provider].SetValue(ij.GetString(key, defaultContent), false);
                        providerReady[(int)ij.provider].SetValue(true, false);
                    } else {
                        // The provider has data without this key, so the cache goes back to the
                        // default and is marked not ready.
                        Reset(ij.provider);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks providers in list order; the default is returned when no enabled provider is ready.
    /// </summary>
    public string content {
        get {
            foreach(ServerProvider ij in ServerConfigs.providers) {
                if (ij.Enabled()) {
                    if (provider == ServerConfigs.ProviderType.Any || provider == ij.provider) {
                        if (providerReady[(int)ij.provider].content) {
                            return providerContent[(int)ij.provider].content;
                        }
                    }
                }
            }
            return defaultContent;
        }
    }

    public void UpdateProvider(string _value, ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(_value, false);
        providerReady[(int)_provider].SetValue(true, false);
    }

    /// <summary>
    /// Clears both the value and the ready flag so stale data cannot be returned.
    /// </summary>
    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
