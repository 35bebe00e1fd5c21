/*
 * Float setting that keeps one cached value and one ready flag per provider, each stored as a pref
 * named from the provider name and the key. The constructor registers the setting with
 * ServerConfigs and builds those caches. For each matching provider with getFirst set, it then
 * fills the cache or resets it. UpdateProvider stores a fetched value and marks it ready, and
 * content returns the first ready cache that qualifies.
 */
using UnityEngine;
public class ServerFloat : ServerVar
{
    public float defaultContent;
    PrefFloat[] providerContent;

    public ServerFloat(string _key, float _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;
        providerReady = new PrefBool[ServerConfigs.providers.Count];
        // Both arrays are sized by the provider count but indexed by each provider's enum value,
        // so that value must stay below the count.
        providerContent = new PrefFloat[ServerConfigs.providers.Count];
        provider = _type;
        // Registration happens before the caches exist, so a duplicate key throws here and no
        // prefs are created.
        ServerConfigs.RegisterVar(this);
        foreach(ServerProvider serverProvider in ServerConfigs.providers) {
            providerContent[(int)serverProvider.provider] = new PrefFloat("cache_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)serverProvider.provider] = new PrefBool("cacheR_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, false, false);
            if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                if (serverProvider.getFirst) {
                    if (serverProvider.HasValue(key)) {
                        providerContent[(int)serverProvider.provider].SetValue(serverProvider.GetFloat(key, defaultContent), false);
                        providerReady[(int)serverProvider.provider].SetValue(true, false);
                    } else {
                        // The provider has no value, so its cache goes back to the default and is
                        // marked not ready.
                        Reset(serverProvider.provider);
                    }
                }
            }
        }
    }

    public float content {
        get {
            foreach(ServerProvider serverProvider in ServerConfigs.providers) {
                if (serverProvider.Enabled()) {
                    if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                        // The first provider in list order that is enabled, matches the filter and
                        // is ready wins. For example, with Firebase ready at 2.5 this returns 2.5;
                        // after Reset(Firebase) it returns defaultContent.
                        if (providerReady[(int)serverProvider.provider].content) {
                            return providerContent[(int)serverProvider.provider].content;
                        }
                    }
                }
            }
            return defaultContent;
        }
    }

    public void UpdateProvider(float _value, ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(_value, false);
        providerReady[(int)_provider].SetValue(true, false);
    }

    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
