using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Runs the example as its users do: a fresh process on a fresh prefs folder with a fixed seed, typed
/// commands in, printed output back.
/// </summary>
static class GameRun
{
	/// <summary>A first start plays its round out and closes the receipt and the clients panel: the menu shows.</summary>
	public const string ToMenu = "wait 70\nclick gameOver/continueButton\nwait 2\nclick clienchefs/continueButton\nwait 2";

	/// <summary>A first start's round left through its pause menu, which pays nothing: the menu shows.</summary>
	public const string LeaveFirstRound = "click pauseButton\nwait 1\nclick quit\nwait 2";

	/// <summary>
	/// From the menu: ten taps on the options' version turn the debug menu on; its DEBUG button shows it, the
	/// KITCHEN tab opens that section, whose first two buttons give 10000 coins and 10000 gems; CLOSE hides it.
	/// </summary>
	public const string Rich = "click options\nwait 1\n" +
		"click versionText\nclick versionText\nclick versionText\nclick versionText\nclick versionText\n" +
		"click versionText\nclick versionText\nclick versionText\nclick versionText\nclick versionText\n" +
		"click optionsPanel/close\nwait 1\ngui 50 1850\ngui 500 300\ngui 100 450\ngui 500 450\ngui 100 50\nwait 1";

	public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));

	public static string Play(params string[] _commands) => PlayIn(NewPrefs(), _commands);

	/// <summary>Plays on the given prefs folder: a second run on the same folder is a restart.</summary>
	public static string PlayIn(string _prefs, params string[] _commands) => Start(new[] { "--prefs", _prefs }, _commands);

	/// <summary>Starts the example with these arguments (and the seed), the commands typed in.</summary>
	public static string Start(string[] _args, params string[] _commands)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		foreach (string arg in _args)
			start.ArgumentList.Add(arg);
		start.ArgumentList.Add("--seed");
		start.ArgumentList.Add("1");
		using Process game = Process.Start(start);
		var error = game.StandardError.ReadToEndAsync();
		var output = game.StandardOutput.ReadToEndAsync();
		game.StandardInput.Write(string.Join("\n", _commands) + "\nquit\n");
		game.StandardInput.Close();
		if (!game.WaitForExit(120000))
		{
			game.Kill(true);
			throw new TimeoutException("the game did not stop");
		}
		return output.Result + error.Result;
	}

	/// <summary>
	/// Plays in this process after the test's own call approves the next purchase of _product through the billing
	/// stand-in. The game, the stand-in and the example are loaded afresh in a context of their own, which keeps their
	/// static state apart from the other tests'; the example runs the commands as a file.
	/// </summary>
	public static string PlayApproving(string _product, string _prefs, params string[] _commands)
	{
		var game = new GameContext();
		game.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType("StandIn.StandInBilling").GetMethod("ApproveNextPurchase").Invoke(null, new object[] { _product });
		string commands = _prefs + "-commands.txt";
		File.WriteAllText(commands, string.Join("\n", _commands) + "\n");
		string dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			game.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Program").GetMethod("Main").Invoke(null, new object[] { new[] { "--prefs", _prefs, "--seed", "1", commands } });
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		}
		return output.ToString();
	}

	class GameContext : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName _name) =>
			_name.Name is "Stubs" or "Assembly-CSharp" or "Example" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, _name.Name + ".dll")) : null;
	}

	/// <summary>
	/// A game kept open on a prefs folder, for a test that answers what the screen shows: Type sends commands
	/// and returns what they printed; Dispose ends the game.
	/// </summary>
	public sealed class Typist : IDisposable
	{
		const string Mark = "frames 0";
		readonly Process game;
		readonly Task<string> error;

		public Typist(string _prefs)
		{
			var start = new ProcessStartInfo("dotnet")
			{
				WorkingDirectory = AppContext.BaseDirectory,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--prefs", _prefs, "--seed", "1" })
				start.ArgumentList.Add(arg);
			game = Process.Start(start);
			error = game.StandardError.ReadToEndAsync();
		}

		/// <summary>Types the commands and returns what they printed, once the game has done them.</summary>
		public string Type(params string[] _commands)
		{
			game.StandardInput.Write(string.Join("\n", _commands) + "\n" + Mark + "\n");
			game.StandardInput.Flush();
			var said = new StringBuilder();
			while (true)
			{
				Task<string> line = game.StandardOutput.ReadLineAsync();
				if (!line.Wait(120000))
					throw new TimeoutException("the game did not answer");
				if (line.Result == null)
					throw new InvalidOperationException("the game stopped: " + said + error.Result);
				if (line.Result == "> " + Mark)
					return said.ToString();
				said.Append(line.Result).Append('\n');
			}
		}

		public void Dispose()
		{
			game.StandardInput.Close();
			if (!game.WaitForExit(20000))
				game.Kill(true);
			game.Dispose();
		}
	}
}
