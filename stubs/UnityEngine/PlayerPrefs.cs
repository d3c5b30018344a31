// Stand-in for the Unity engine's PlayerPrefs: saved settings, kept as JSON in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>Int, float and string values by key; loaded from GAME_DATA/PlayerPrefs.json at first use, written by Save.</summary>
	public static class PlayerPrefs {
		/// <summary>The file's shape: one map per value type.</summary>
		sealed class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		/// <summary>The save folder: environment variable GAME_DATA, else "GameData" beside the program.</summary>
		static string DataFolder {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "GameData") : dir;
			}
		}

		static string FilePath { get { return Path.Combine(DataFolder, "PlayerPrefs.json"); } }

		static Store S {
			get {
				if (store == null) store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		internal static void ResetCache() { store = null; }

		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
		public static void DeleteAll() { store = new Store(); }

		public static void Save() {
			Directory.CreateDirectory(DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
