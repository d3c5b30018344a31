using System;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Builds the MapMenu scene: the map's controller and input on "MapMenuController", the level
/// description, the money and stars texts, the sound controller, the camera looking down on the
/// road of levels with its scroll bar, the selector particles, and the dialogs the map opens.
/// The map holds the game's 112 levels (PlayerPrefsManager keeps 112 slots): bosses at the indices
/// whose stars open a leaderboard, leaderboards at the indices the scripts map to their slots.
/// </summary>
public static class MapMenuScene {

	/// <summary>Distance between two levels along z, as MapMenuInputScript places the camera.</summary>
	public const float Spacing = 21.18747f;
	public static readonly int[] Bosses = { 3, 9, 16, 23, 31, 40, 49, 59, 70, 81, 93, 105 };
	public static readonly int[] Leaderboards = { 6, 13, 19, 27, 36, 44, 54, 64, 76, 87, 99, 108 };
	static readonly LevelTheme[] Themes = { LevelTheme.City_0, LevelTheme.City_1, LevelTheme.Bridge, LevelTheme.City_2, LevelTheme.City_3, LevelTheme.Tunnel, LevelTheme.City_4, LevelTheme.City_0_I };

	public static void Build() {
		GameObject controllerObject = B.Object("MapMenuController");
		MapMenuController controller = controllerObject.AddComponent<MapMenuController>();
		MapMenuInputScript input = controllerObject.AddComponent<MapMenuInputScript>();

		GameObject sound = B.Object("SoundController");
		sound.AddComponent<AudioSource>();
		GarageSoundController sounds = sound.AddComponent<GarageSoundController>();
		sounds.sfxAccept = new AudioClip("accept", 0.3f);
		sounds.sfxCancel = new AudioClip("cancel", 0.3f);
		sounds.sfxBuyAnything = new AudioClip("start", 0.5f);

		GameObject cameraObject = B.Object("Main Camera", null, new Vector3(0f, 60f, 40f));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		input.cameraTransform = cameraObject.transform;

		GameObject canvas = B.Object("Canvas");
		B.Text("PlayerMoneyText", canvas);
		B.Text("PlayerStarsText", canvas);
		input.scrollbarSlider = B.Object("ScrollBar", canvas).AddComponent<Slider>();
		B.Button("ButtonHome", canvas, input.ButtonHome);
		B.Button("ButtonNext", canvas, input.ButtonNextLevel);
		B.Button("ButtonPrevious", canvas, input.ButtonPreviousLevel);

		GameObject panel = B.Object("LevelDescription", canvas);
		MapMenuLevelDescription description = panel.AddComponent<MapMenuLevelDescription>();
		description.textLevel = B.Text("LevelText", panel);
		description.textMode = B.Text("ModeText", panel);
		description.textReward = B.Text("RewardText", panel);
		description.textTime = B.Text("TimeText", panel);
		description.textDifficulty = B.Text("DifficultyText", panel);
		description.textRivals = B.Text("RivalsText", panel);
		description.panelLocked = B.Object("PanelLocked", panel);
		description.textStarsLocked = B.Text("LockedText", description.panelLocked);
		description.panelLocked.SetActive(false);
		description.buttonPlay = B.Button("ButtonPlay", panel, input.ButtonPlay).gameObject;
		B.Button("ButtonLeaderboard", panel, input.ButtonLeaderboard);

		input.prefabParticlesSelector = B.Prefab("SelectorParticles");
		input.prefabParticlesSelector.AddComponent<ParticleSystem>();

		GameObject error = Dialog("DialogVideoError", DialogType.Default, "The video did not finish.", "ErrorOk", null);
		input.prefabDialogMovieFuel = Dialog("DialogFuel", DialogType.MovieForFuel, "Out of fuel. Watch a video for fuel?", "FuelYes", "FuelNo");
		input.prefabDialogMovieFuel.GetComponent<CanvasDialogDefault>().dialogMovieError = error;
		controller.prefabCanvasBoss = Dialog("CanvasBoss", DialogType.TutorialFirstBoss, "First boss beaten! Leaderboards are open.", "BossOk", null);
		controller.prefabCanvasLeaderboard = Dialog("CanvasLeaderboard", DialogType.Default, "Leaderboard races: drive as far as you can before time runs out.", "LeaderboardOk", null);
		controller.prefabCanvasOfferRateForMoney = Dialog("CanvasRateForMoney", DialogType.RateForMoney, "Rate the game and get $", "RateYes", "RateNo");
		controller.prefabDialogControlsFirstTime = ControlsChooser();

		GameObject[] markers = {
			Marker("MarkerRace", 3), Marker("MarkerTimeTrial", 3), Marker("MarkerBoss", 1), B.Prefab("MarkerLeaderboard")
		};
		Material enabled = new Material("StarOn"), disabled = new Material("StarOff");
		for (int i = 0; i < PlayerPrefsManager.LevelStars.Length; i++) {
			LevelMode mode = Array.IndexOf(Bosses, i) >= 0 ? LevelMode.Boss : Array.IndexOf(Leaderboards, i) >= 0 ? LevelMode.Leaderboard
				: i % 2 == 0 ? LevelMode.Race : LevelMode.TimeTrial;
			LevelObject level = Level(i, mode, mode == LevelMode.Boss ? 2000 + 250 * i : 500 + 100 * i, 55 + i / 2, i % 10 == 2 ? i + 1 : 0,
				new int[] { i % 4, (i + 1) % 4, (i + 2) % 4, (i + 3) % 4 }, Themes[i % 8], Themes[(i + 2) % 8], Themes[(i + 5) % 8]);
			level.prefabRace = markers[0];
			level.prefabTimeTrial = markers[1];
			level.prefabBoss = markers[2];
			level.prefabLeaderboard = markers[3];
			level.enabledMaterial = enabled;
			level.disabledMaterial = disabled;
		}
	}

	/// <summary>
	/// One level on the map's road: the camera stands 5 beyond it when it is selected, the ray
	/// down from the camera hits its box, and its "LevelSelector" placeholder marks where the
	/// marker of its mode goes. Rivals get colours and stats that rise with the index.
	/// </summary>
	static LevelObject Level(int index, LevelMode mode, int reward, int time, int starsLocked, int[] rivals, params LevelTheme[] themes) {
		GameObject g = B.Object("Level" + index, null, new Vector3(0f, 0f, 25f - index * Spacing));
		g.tag = "LevelObject";
		B.Box(g, new Vector3(20f, 2f, Spacing));
		B.Object("LevelSelector", g, new Vector3(0f, 8.5f, 0f));
		LevelObject level = g.AddComponent<LevelObject>();
		level.levelIndex = index;
		level.levelMode = mode;
		level.levelTheme = themes;
		level.levelTrafficWay = (LevelTrafficWay)(index % 2);
		level.levelDifficulty = (LevelDifficulty)Math.Min(4, index / 23);
		level.levelTraffic = 10 + index / 8;
		level.enemyCarModel = rivals;
		level.enemyCarColor = new int[] { index % 10, (index + 3) % 10, (index + 6) % 10, (index + 9) % 10 };
		level.enemyCarDifficulty = index * 0.002f;
		level.enemyCarNitroDelay = 5f - index * 0.02f;
		level.levelReward = reward;
		level.levelTime = time;
		level.levelStarsLocked = starsLocked;
		return level;
	}

	/// <summary>A marker prefab: its spinning "MainMesh" and its stars.</summary>
	static GameObject Marker(string name, int stars) {
		GameObject marker = B.Prefab(name);
		B.Object("MainMesh", marker).AddComponent<MeshRenderer>();
		for (int i = 0; i < stars; i++) {
			B.Object("Star" + i, marker).AddComponent<MeshRenderer>();
		}
		return marker;
	}

	/// <summary>A dialog prefab: its text and its yes (and no) buttons.</summary>
	static GameObject Dialog(string name, DialogType type, string text, string yes, string no) {
		GameObject dialog = B.Prefab(name);
		CanvasDialogDefault script = dialog.AddComponent<CanvasDialogDefault>();
		script.myDialogType = type;
		script.textModifier = B.Text(name + "Text", dialog, text);
		B.Button(yes, dialog, script.ButtonAffirmative);
		if (no != null) {
			B.Button(no, dialog, script.ButtonNegative);
		}
		return dialog;
	}

	/// <summary>The first race's chooser between touch and tilt steering.</summary>
	static GameObject ControlsChooser() {
		GameObject dialog = B.Prefab("DialogControls");
		ControllerMenuFirstTime chooser = dialog.AddComponent<ControllerMenuFirstTime>();
		B.Text("DialogControlsText", dialog, "Choose your controls: touch or tilt");
		chooser.spriteToggleLeft = new Sprite { name = "ToggleTouch" };
		chooser.spriteToggleRight = new Sprite { name = "ToggleTilt" };
		chooser.imageControlTouch = B.Image("ImageTouch", dialog);
		chooser.imageControlTilt = B.Image("ImageTilt", dialog);
		chooser.imageControllerGyro = B.Button("ControlsToggle", dialog, chooser.ChangeGyro).image;
		B.Button("ControlsAccept", dialog, chooser.ButtonAccept);
		return dialog;
	}
}
