/*
 * Drives the game from text commands: Start resets the engine, seeds Random and loads Splash, and
 * Command maps each line's verb onto an engine call or a flag, then steps one frame for the verbs
 * that break out of the switch; the others return without a step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the engine at the first scene and carries out the person's commands (see README).
/// </summary>
public static class Host {

	public static readonly Vector2 ScreenCentre = new Vector2(640f, 360f);

	/// <summary>The race controls' press and release, by button name, registered by the scene builder.</summary>
	public static readonly Dictionary<string, (Action down, Action up)> Controls = new Dictionary<string, (Action down, Action up)>();

	public static void Start() {
		Engine.Reset();
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		// An unset or empty GAME_SEED gives seed 1, so runs repeat; a value that is not a number
		// makes int.Parse throw.
		UnityEngine.Random.InitState(string.IsNullOrEmpty(seed) ? 1 : int.Parse(seed, CultureInfo.InvariantCulture));
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("Splash");
		Engine.Step();
	}

	/// <summary>Carries out one command, then lets a frame run so its effect shows.</summary>
	public static void Command(string line) {
		// The line splits into at most two parts: "swipe 100 -50" gives the verb "swipe" and the
		// argument "100 -50".
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		string argument = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "press":
				if (!Engine.Click(argument)) {
					Console.WriteLine("no button " + argument + " to press");
				}
				break;
			case "hold":
			case "release":
				(Action down, Action up) control;
				// GameObject.Find sees only active objects, so a control that is registered but
				// whose object is gone or inactive is refused.
				if (GameObject.Find(argument) == null || !Controls.TryGetValue(argument, out control)) {
					Console.WriteLine("no control " + argument + " to " + words[0]);
				} else if (words[0] == "hold") {
					control.down();
				} else {
					control.up();
				}
				break;
			case "tap":
				if (!Engine.Tap(argument)) {
					Console.WriteLine("nothing named " + argument + " to tap");
				}
				break;
			case "key":
				Engine.PressBack();
				break;
			case "swipe":
				string[] delta = argument.Split(' ');
				// Needs two numbers after the verb, the swipe's delta from the screen centre; with
				// fewer, delta[1] throws.
				Engine.Swipe(ScreenCentre, new Vector2(Number(delta[0]), Number(delta[1])));
				Engine.Run(0.3f);
				break;
			case "tilt":
				Engine.SetTilt(new Vector3(Number(argument), 0f, -1f));
				break;
			case "wait":
				Engine.Run(Number(argument));
				return;
			case "show":
				Show();
				return;
			case "friends":
				Facebook.Unity.FB.PickedFriends = new List<string>();
				// "friends 3" makes the list friend1, friend2, friend3; "friends 0" leaves it
				// empty.
				for (int i = 0; i < int.Parse(argument, CultureInfo.InvariantCulture); i++) {
					Facebook.Unity.FB.PickedFriends.Add("friend" + (i + 1));
				}
				return;
			case "pause":
			case "resume":
				Engine.Pause(words[0] == "pause");
				break;
			case "network":
				Engine.Online = argument == "on";
				return;
			case "closevideo":
				AdNetworkDevice.CloseNextVideoEarly = true;
				return;
			case "clickad":
				AdNetworkDevice.ClickNextInterstitial = true;
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return;
		}
		// Reached only by verbs that break, so their effect gets a frame to show.
		Engine.Step();
	}

	/// <summary>The scene's name and every active text, as name: text.</summary>
	public static void Show() {
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
			if (text.enabled && text.gameObject.activeInHierarchy) {
				Console.WriteLine(text.gameObject.name + ": " + text.text);
			}
		}
	}

	private static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
