using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps static state, and job tests share the player's files: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What a player run printed and how it ended.</summary>
public record PlayerResult(int ExitCode, string Output, string Errors);

/// <summary>
/// Runs the built player (Player.dll beside the tests) as a child process from the repository root, with its
/// own persistent-data folder, feeds it a command script on standard input and returns what it printed.
/// </summary>
public static class PlayerRun
{
	public static readonly string Root = FindRoot();

	// The in-process tests keep their PlayerPrefs and downloads in a fresh folder, not the repository's
	// .persistent; set before any test asks the engine for persistentDataPath.
	[ModuleInitializer]
	internal static void FreshDataFolder() =>
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("tests-").FullName);

	static string FindRoot()
	{
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
				return d.FullName;
		throw new DirectoryNotFoundException("repository root not found above " + AppContext.BaseDirectory);
	}

	/// <param name="dataDir">persistent-data folder to reuse (a fresh temp folder when null)</param>
	/// <param name="env">further settings, e.g. UNITY_SERVER, UNITY_RANDOM_SEED</param>
	public static PlayerResult Run(string script, string dataDir = null, IDictionary<string, string> env = null, int timeoutSeconds = 120)
	{
		var psi = new ProcessStartInfo("dotnet") {
			WorkingDirectory = Root,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.Environment["UNITY_PROJECT_ROOT"] = Root;
		psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataDir ?? Directory.CreateTempSubdirectory("player-").FullName;
		foreach (var kv in env ?? new Dictionary<string, string>())
			psi.Environment[kv.Key] = kv.Value;
		using var p = Process.Start(psi);
		var output = p.StandardOutput.ReadToEndAsync();
		var errors = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(script);
		p.StandardInput.Close();
		if (!p.WaitForExit(timeoutSeconds * 1000)) {
			p.Kill(true);
			throw new TimeoutException("player still running after " + timeoutSeconds + " s:\n" + output.Result);
		}
		return new PlayerResult(p.ExitCode, output.Result, errors.Result);
	}
}
