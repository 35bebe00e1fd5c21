/*
 * Holds one boolean setting with, for each provider, a cached value and a ready flag, kept as
 * PrefBool objects under keys built from the provider's Name() and the key. The constructor
 * registers the variable. For each provider the filter allows that already holds data (getFirst),
 * it takes the value and marks it ready, or resets it to the default when the key is missing.
 * Other providers' caches are left as they are. content walks ServerConfigs.providers in list
 * order and returns the cached value of the first enabled, allowed provider whose ready flag is
 * set, else the default; UpdateProvider and Reset overwrite one provider's pair.
 */
using UnityEngine;
/// <summary>
/// Boolean setting resolved like the other typed variables: first enabled, ready provider in list
/// order, else the default.
/// </summary>
public class ServerBool : ServerVar
{
    bool defaultContent;
    PrefBool[] providerContent;

    public ServerBool(string _key, bool _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;
        // Both arrays have one slot per listed provider but are indexed by each provider's
        // ProviderType value, so every provider's value must stay below the provider count.
        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefBool[ServerConfigs.providers.Count];
        provider = _type;
        ServerConfigs.RegisterVar(this);
        for(int i = 0; i < ServerConfigs.providers.Count; i++) {
            ServerProvider serverProvider = ServerConfigs.providers[i];
            providerContent[(int)serverProvider.provider] = new PrefBool("cache_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)serverProvider.provider] = new PrefBool("cacheR_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, false, false);
            if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                if (serverProvider.getFirst) {
                    if (serverProvider.HasValue(key)) {
                        providerContent[(int)serverProvider.provider].SetValue(serverProvider.GetBool(key, defaultContent), false);
                        providerReady[(int)serverProvider.provider].SetValue(true, false);
                    } else {
                        Reset(serverProvider.provider);
                    }
                }
            }
        }
    }

    public bool content {
        get {
            foreach(ServerProvider serverProvider in ServerConfigs.providers) {
                if (serverProvider.Enabled()) {
                    if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                        // The ready flag, not the value, decides: a ready provider whose cached
                        // value equals the default still shadows every later provider.
                        if (providerReady[(int)serverProvider.provider].content) {
                            return providerContent[(int)serverProvider.provider].content;
                        }
                    }
                }
            }
            return defaultContent;
        }
    }

    public void UpdateProvider(bool _value, ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(_value, false);
        providerReady[(int)_provider].SetValue(true, false);
    }

    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
