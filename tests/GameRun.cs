using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the example as its users do: a fresh process on a fresh prefs folder with a fixed seed, typed
/// commands in, printed output back.
/// </summary>
static class GameRun
{
	public static string Play(params string[] _commands)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
		var start = new ProcessStartInfo("dotnet")
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--prefs", prefs, "--seed", "1" })
			start.ArgumentList.Add(arg);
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
}
