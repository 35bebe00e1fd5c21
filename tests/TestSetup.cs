using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps static state (prefs, registries), so the tests of this process run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// Every run starts on a fresh prefs folder.
	[ModuleInitializer]
	internal static void FreshPrefsFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
	}

	static int count;
	// A key no other test uses.
	public static string Key(string _name) => _name + "_" + (++count);
}
