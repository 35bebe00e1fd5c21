/*
 * String setting that stores one cached value and ready flag per provider as prefs named from the
 * provider name and key. Building it registers the key in ServerConfigs and sets up the prefs. For
 * each matching provider with getFirst set, it either copies that provider's value or resets the
 * cache. Afterwards UpdateProvider stores values, and content returns the first ready, enabled and
 * matching cache, or the default.
 */
using UnityEngine;
public class ServerString : ServerVar
{
    string defaultContent;
    PrefString[] providerContent;

    public ServerString(string _key, string _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;
        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefString[ServerConfigs.providers.Count];
        provider = _type;
        // A key that is already registered makes this call throw before any pref is created.
        ServerConfigs.RegisterVar(this);
        foreach(ServerProvider serverProvider in ServerConfigs.providers) {
            providerContent[(int)serverProvider.provider] = new PrefString("cache_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)serverProvider.provider] = new PrefBool("cacheR_"+serverProvider.Name()+"_"+key, Pref.MergeType.Local, false, false);
            if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                if (serverProvider.getFirst) {
                    // The provider is asked only when getFirst is set; otherwise the cache keeps
                    // whatever its pref already holds.
                    if (serverProvider.HasValue(key)) {
                        providerContent[(int)serverProvider.provider].SetValue(serverProvider.GetString(key, defaultContent), false);
                        providerReady[(int)serverProvider.provider].SetValue(true, false);
                    } else {
                        Reset(serverProvider.provider);
                    }
                }
            }
        }
    }

    public string content {
        get {
            foreach(ServerProvider serverProvider in ServerConfigs.providers) {
                if (serverProvider.Enabled()) {
                    if (provider == ServerConfigs.ProviderType.Any || provider == serverProvider.provider) {
                        // List order decides priority. A ready cache holding "" is still returned
                        // in preference to defaultContent.
                        if (providerReady[(int)serverProvider.provider].content) {
                            return providerContent[(int)serverProvider.provider].content;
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

    public override void Reset(ServerConfigs.ProviderType _provider) {
        // The ready flag is cleared along with the value, so content skips this provider until
        // UpdateProvider sets it again.
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
