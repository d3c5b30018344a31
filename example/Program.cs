using System;
using UnityEngine;

/// <summary>
/// The host: does the engine's part. It builds each scene's objects (Scenes), runs the engine
/// loop, and passes a person's commands, one a line on standard input, to the game.
/// Settings: GAME_DATA (save folder, read by PlayerPrefs), OFFERWALL_URL, GAME_SEED, PRIBEVO_SETTINGS.
/// </summary>
public static class Program {

	public static int Main(string[] args) {
		Host.Start();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null) {
			if (Console.IsInputRedirected) {
				Console.WriteLine("> " + line);
			}
			Host.Command(line);
		}
		return 0;
	}
}
