/// <summary>
/// A source of remote values for the Server* variables. ServerConfigs.providers lists them; a
/// variable reads the first enabled provider whose cache for it is ready.
/// </summary>
public abstract class ServerProvider
{
	/// <summary>
	/// Its value is the provider's index in every variable's per-provider arrays.
	/// </summary>
	public ServerConfigs.ProviderType provider = ServerConfigs.ProviderType.None;

	/// <summary>
	/// True once the provider holds fetched data; variables built after that read their value from
	/// it at once.
	/// </summary>
	public bool getFirst;

	protected bool initialized;
	/// <summary>
	/// Minutes between two connection attempts.
	/// </summary>
	protected ServerInt minutesInterval;
	/// <summary>
	/// Time.time of the last connection attempt.
	/// </summary>
	protected float lastTime;

	public abstract void Initialize();
	public abstract void TryConnect();
	/// <summary>
	/// Hands the fetched values to the registered variables.
	/// </summary>
	public abstract void Process();
	/// <summary>
	/// Part of the variables' cache keys ("cache_" + Name() + "_" + key).
	/// </summary>
	public abstract string Name();
	public abstract bool Enabled();
	public abstract bool HasValue(string _key);
	public abstract int GetInt(string _key, int _default);
	public abstract bool GetBool(string _key, bool _default);
	public abstract string GetString(string _key, string _default);
	public abstract float GetFloat(string _key, float _default);
}
