using System;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// The Race scene's prefabs: the cars and road decorations registered for Resources.Load, the
/// traffic, the tutorial, the checkpoint, the explosion and the dialogs.
/// </summary>
public static class RacePrefabs {

	public const int TrafficKinds = 8, HeavyTraffic = 3;

	/// <summary>Registers the cars (CarsPlayer, CarsAISpecial; no mode races CarsAINormal) and a decoration for every theme (Scenarios).</summary>
	public static void RegisterResources() {
		GameObject sparks = B.Prefab("Sparks");
		sparks.AddComponent<ParticleSystem>();
		GameObject mark = B.Prefab("WheelMark");
		mark.AddComponent<MeshRenderer>();
		for (int i = 0; i < 12; i++) {
			Engine.RegisterResource("CarsPlayer/CarPlayerIndex" + i, RaceCars.Player(i, sparks, mark));
		}
		for (int i = 0; i < 4; i++) {
			Engine.RegisterResource("CarsAISpecial/CarAIIndex" + i, RaceCars.Rival("CarAIIndex" + i, sparks, mark));
		}
		foreach (string theme in Enum.GetNames(typeof(LevelTheme))) {
			string name = theme.EndsWith("_I") ? theme.Substring(0, theme.Length - 2) + "_Inverted" : theme;
			Decoration(name);
			if (name.StartsWith("City_")) {
				Decoration("City_Night_" + name.Substring(5));
			}
		}
	}

	static void Decoration(string name) {
		GameObject decoration = B.Prefab("Decoration_" + name);
		B.Object("Buildings", decoration).AddComponent<MeshRenderer>();
		Engine.RegisterResource("Scenarios/Decoration_" + name, decoration);
	}

	/// <summary>The traffic cars; the last few are heavy.</summary>
	public static GameObject[] Traffic() {
		GameObject[] cars = new GameObject[TrafficKinds];
		for (int i = 0; i < cars.Length; i++) {
			cars[i] = RaceCars.Traffic(i, i >= TrafficKinds - HeavyTraffic);
		}
		return cars;
	}

	/// <summary>A prefab with one component of type T, e.g. an effect.</summary>
	public static GameObject Effect<T>(string name) where T : Component {
		GameObject g = B.Prefab(name);
		g.AddComponent<T>();
		return g;
	}

	/// <summary>The first race's five hints: touch or tilt steering, auto acceleration, nitro, brake, camera.</summary>
	public static GameObject Tutorial() {
		GameObject tutorial = B.Prefab("Tutorial");
		TutorialManager manager = tutorial.AddComponent<TutorialManager>();
		manager.touchArrows = Hint(tutorial, "TutorialArrows", "Hold left or right to steer");
		manager.tiltDevice = Hint(tutorial, "TutorialTilt", "Tilt the device to steer");
		B.Image("TiltPhone", manager.tiltDevice).gameObject.AddComponent<TutorialDeviceTilt>();
		manager.generalAutoAcceleration = Hint(tutorial, "TutorialAcceleration", "Your car accelerates by itself");
		manager.touchNitro = Hint(tutorial, "TutorialNitro", "Hold nitro for a boost");
		manager.tiltNitro = Hint(tutorial, "TutorialTiltNitro", "Touch nitro for a boost");
		manager.touchBrake = Hint(tutorial, "TutorialBrake", "Hold brake to slow down");
		manager.tiltBrake = Hint(tutorial, "TutorialTiltBrake", "Touch brake to slow down");
		manager.generalCamera = Hint(tutorial, "TutorialCamera", "Press the camera button to change the view");
		return tutorial;
	}

	static GameObject Hint(GameObject tutorial, string name, string text) {
		GameObject hint = B.Text(name, tutorial, text).gameObject;
		B.Image(name + "Blink", hint).gameObject.AddComponent<TutorialButtonBlink>();
		return hint;
	}

	/// <summary>A dialog: its text and its yes (and no) buttons.</summary>
	public static GameObject Dialog(string name, DialogType type, string text, string yes, string no, GameObject error) {
		GameObject dialog = B.Prefab(name);
		CanvasDialogDefault script = dialog.AddComponent<CanvasDialogDefault>();
		script.myDialogType = type;
		script.textModifier = B.Text(name + "Text", dialog, text);
		script.dialogMovieError = error;
		B.Button(yes, dialog, script.ButtonAffirmative);
		if (no != null) {
			B.Button(no, dialog, script.ButtonNegative);
		}
		return dialog;
	}

	/// <summary>The options dialog: steering, units, music, sound, vibration, accept and cancel.</summary>
	public static GameObject Options() {
		GameObject dialog = B.Prefab("DialogOptions");
		OptionsMenuController options = dialog.AddComponent<OptionsMenuController>();
		options.colorOn = Color.white;
		options.colorOff = new Color(1f, 1f, 1f, 0.4f);
		options.spriteToggleLeft = new Sprite { name = "ToggleLeft" };
		options.spriteToggleRight = new Sprite { name = "ToggleRight" };
		B.Text("OptionsText", dialog, "Options");
		options.imageControllerGyro = B.Button("OptionsTilt", dialog, options.ChangeGyro).image;
		options.imageControllerKMH = B.Button("OptionsKMH", dialog, options.ChangeKMH).image;
		options.imageControllerMusic = B.Button("OptionsMusic", dialog, options.ChangeMusic).image;
		options.imageControllerSound = B.Button("OptionsSound", dialog, options.ChangeSound).image;
		options.imageControllerVibration = B.Button("OptionsVibration", dialog, options.ChangeVibration).image;
		B.Button("OptionsAccept", dialog, options.ButtonAccept);
		B.Button("OptionsCancel", dialog, options.ButtonCancel);
		return dialog;
	}
}
