/*
 * Base setting: a key, a provider filter, and per-provider ready flags.
 */
using UnityEngine;
public class ServerVar
{
    public string key;
    public ServerConfigs.ProviderType provider;
    public PrefBool[] providerReady;

    public virtual void Reset(ServerConfigs.ProviderType _type) {
    }
}
