using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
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

	/// <summary>Saved ints of earlier play: car 0 bought, the controls chosen (touch), the tutorial seen, km/h.</summary>
	public const string Played = "\"CarBo_0\":1,\"TutFirstRace\":1,\"TutorialShownAlready\":1,\"PlayerGyro\":0,\"PlayerKMH\":1";

	/// <summary>From the game's start through the garage's play button to the map.</summary>
	public static readonly string[] ToMap = { "wait 1", "press ButtonGarage", "wait 1", "press ButtonPlay", "wait 0.5" };

	/// <summary>From the game's start into the race of the level the map opens on.</summary>
	public static readonly string[] ToRace = ToMap.Concat(new[] { "press ButtonPlay", "wait 1" }).ToArray();

	/// <summary>Plays from the start into that race, then the commands; what was printed before and after each `show`.</summary>
	public static string[] Race(string folder, params string[] commands) {
		return Play(folder, ToRace.Concat(commands).ToArray()).Split("> show");
	}

	/// <summary>A new save folder as after earlier play: these ints, floats and strings ("key": value, ...).</summary>
	public static string Saved(string ints, string floats = "", string strings = "") {
		string folder = NewDataFolder();
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), "{\"ints\":{" + ints + "},\"floats\":{" + floats + "},\"strings\":{" + strings + "}}");
		return folder;
	}

	/// <summary>The save file the game wrote in this folder, spaces left out.</summary>
	public static string Saves(string folder) {
		return File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")).Replace(" ", "");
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
		ResetGameStatics();
		Restart();
		return folder;
	}

	/// <summary>The host started in this process on the save in this folder, as a new run of the game.</summary>
	public static void StartHost(string dataFolder) {
		Environment.SetEnvironmentVariable("GAME_DATA", dataFolder);
		ResetGameStatics();
		PlayerPrefsManager.AlreadyLoaded = false;
		Host.Start();
	}

	/// <summary>Types these commands into the host started in this process; what it printed, each command after "> ".</summary>
	public static string Type(params string[] commands) {
		return Printed(() => {
			foreach (string command in commands) {
				Console.WriteLine("> " + command);
				Host.Command(command);
			}
		});
	}

	/// <summary>What the game printed while doing this in this process.</summary>
	public static string Printed(Action action) {
		StringWriter printed = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(printed);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	/// <summary>Every static field of the game's and the plug-ins' classes as it was when this test process started.</summary>
	private static readonly List<KeyValuePair<FieldInfo, object>> gameStatics = new List<KeyValuePair<FieldInfo, object>>();

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void SnapshotGameStatics() {
		foreach (Type type in typeof(PlayerPrefsManager).Assembly.GetTypes().Concat(typeof(LeanTween).Assembly.GetTypes())) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters) {
					gameStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
			}
		}
	}

	/// <summary>The game's and the plug-ins' statics back as at the process's start, as a new run of the game has them.</summary>
	private static void ResetGameStatics() {
		foreach (KeyValuePair<FieldInfo, object> saved in gameStatics) {
			saved.Key.SetValue(null, Copy(saved.Value));
		}
	}

	private static object Copy(object value) {
		Array array = value as Array;
		return array != null ? array.Clone() : value;
	}

	/// <summary>As after a restart of the game: the save read again from the folder.</summary>
	public static void Restart() {
		Engine.ResetPrefs();
		PlayerPrefsManager.AlreadyLoaded = false;
		PlayerPrefsManager.InitializeScript();
	}
}
