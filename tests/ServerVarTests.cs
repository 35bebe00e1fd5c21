/*
 * Checks three things. ServerInt and ServerString return their default until a provider value
 * arrives and again after that provider is reset. ServerConfigs.GetVar picks up a ready value
 * cached in SecurePlayerPrefs. SecureDataManager round-trips a stored object or hands back a fresh
 * one when nothing is stored.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using Xunit;
using static TestSetup;
using PT = ServerConfigs.ProviderType;

public class ServerVarTests
{
	[Fact]
	public void IntAndStringGiveTheDefaultUntilAProviderIsReady()
	{
		var number = new ServerInt(Key("remote_int"), 5);
		var text = new ServerString(Key("remote_string"), "plain");
		Assert.Equal(5, number.content);
		Assert.Equal("plain", text.content);

		number.UpdateProvider(9, PT.Firebase);
		text.UpdateProvider("fetched", PT.Firebase);
		Assert.Equal(9, number.content);
		Assert.Equal("fetched", text.content);

		number.Reset(PT.Firebase);
		text.Reset(PT.Firebase);
		Assert.Equal(5, number.content);
		Assert.Equal("plain", text.content);
	}

	[Fact]
	public void ACachedReadyValueOutlivesTheVariableAndGetVarReusesIt()
	{
		string key = Key("cached");
		// Value and ready flag go in before any variable exists, so GetVar starts from 9 rather
		// than the default 5, and a second call returns the same instance.
		SecurePlayerPrefs.SetInt("cache_firebase_" + key, 9);
		SecurePlayerPrefs.SetInt("cacheR_firebase_" + key, 1);
		ServerInt first = ServerConfigs.GetVar(key, 5);
		Assert.Equal(9, first.content);
		Assert.Same(first, ServerConfigs.GetVar(key, 5));
	}
}

public class SecureDataManagerTests
{
	public class Stats
	{
		public int games;
		public string name;
		public List<int> scores = new List<int>();
	}

	[Fact]
	public void SavedDataRoundTripsAndMissingDataIsFresh()
	{
		string key = Key("stats");
		Assert.Equal(0, new SecureDataManager<Stats>(key).Get().games);

		new SecureDataManager<Stats>(key).Save(new Stats { games = 3, name = "<chef & co>", scores = { 4, 2 } });
		Stats back = new SecureDataManager<Stats>(key).Get();
		Assert.Equal(3, back.games);
		Assert.Equal("<chef & co>", back.name);
		Assert.Equal(new[] { 4, 2 }, back.scores);
	}
}
