using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the built game (Game.dll beside the tests) as a child process on its own saved-data folder
/// and seed, with a command script on standard input, and gives back what it printed and saved.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string DataPath = Directory.CreateTempSubdirectory("game-job-").FullName;
	public readonly int Seed;

	public GameRun(int seed)
	{
		Seed = seed;
	}

	/// <summary>
	/// Plays the script (one command a line) and returns standard output.
	/// </summary>
	public string Play(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
		start.ArgumentList.Add(DataPath);
		start.ArgumentList.Add(Seed.ToString());

		using var process = Process.Start(start);
		var output = process.StandardOutput.ReadToEndAsync();
		var errors = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		if(!process.WaitForExit(120_000))
		{
			process.Kill(true);
			throw new TimeoutException("the game did not end:\n" + output.Result);
		}
		return output.Result + errors.Result;
	}

	/// <summary>
	/// Every file the game saved, as text with JSON escapes dropped, so a setting reads "Key":"value".
	/// </summary>
	public string Saved()
	{
		return string.Concat(Directory.GetFiles(DataPath, "*", SearchOption.AllDirectories).Select(File.ReadAllText)).Replace("\\", "");
	}

	public void Dispose()
	{
		Directory.Delete(DataPath, true);
	}
}
