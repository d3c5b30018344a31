using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: a fresh save folder, the built host run with a person's commands, and the
/// in-process engine reset for rule tests.
/// </summary>
public static class GameRun {

	/// <summary>A new empty save folder.</summary>
	public static string NewDataFolder() {
		string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>Runs the built host with these commands typed in; returns all it printed.</summary>
	public static string Play(string dataFolder, params string[] commands) {
		return Play(dataFolder, null, commands);
	}

	/// <summary>As Play, with these settings (environment variables) for the game's process.</summary>
	public static string Play(string dataFolder, IDictionary<string, string> environment, params string[] commands) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\"");
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.Environment["GAME_DATA"] = dataFolder;
		if (environment != null) {
			foreach (KeyValuePair<string, string> setting in environment) {
				start.Environment[setting.Key] = setting.Value;
			}
		}
		using (Process process = Process.Start(start)) {
			StringBuilder errors = new StringBuilder();
			process.ErrorDataReceived += (sender, e) => errors.AppendLine(e.Data);
			process.BeginErrorReadLine();
			var output = process.StandardOutput.ReadToEndAsync();
			foreach (string command in commands) {
				process.StandardInput.WriteLine(command);
			}
			process.StandardInput.Close();
			Assert.True(process.WaitForExit(120000), "the game did not end");
			process.WaitForExit();
			Assert.True(errors.ToString().Trim().Length == 0, errors.ToString());
			return output.Result;
		}
	}

	/// <summary>A new engine in this process, with its save in a new folder, and the game's saved state loaded.</summary>
	public static string FreshEngine() {
		string folder = NewDataFolder();
		Environment.SetEnvironmentVariable("GAME_DATA", folder);
		Engine.Reset();
		Restart();
		return folder;
	}

	/// <summary>As after a restart of the game: the save read again from the folder.</summary>
	public static void Restart() {
		Engine.ResetPrefs();
		PlayerPrefsManager.AlreadyLoaded = false;
		PlayerPrefsManager.InitializeScript();
	}
}
