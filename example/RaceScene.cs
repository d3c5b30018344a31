/*
 * Assembles the whole Race scene in one call. It registers the car and decoration resources first
 * and creates the canvas before GameController. It then adds the controller's scripts and fills
 * their fields in this order: cameras, weather, two road blocks with triggers, lane transforms and
 * side walls, effect prefabs, music and sound, the race HUD with touch and tilt controls, and the
 * pause panel with its dialogs. Control buttons get no click handler; their press and release are
 * stored by name in Host.Controls. The finished panel is built last because it fetches the
 * GUIManager already added to GameController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Builds the Race scene: "GameController" with the race's scripts, the cameras, the road blocks
/// and lanes, the race, pause and finished panels with the touch and tilt controls (registered for
/// the host's hold and release), the music, and the prefabs the race loads.
/// </summary>
public static class RaceScene {

	/// <summary>
	/// BlockLength is the z spacing between the two road blocks; LaneWidth drives every lane's x
	/// and the side walls' positions.
	/// </summary>
	public const float BlockLength = 2791.69f, LaneWidth = 6f;

	public static void Build() {
		RacePrefabs.RegisterResources();
		// The canvas comes first so the finished panel wakes before GUIManager hides it.
		GameObject canvas = B.Object("Canvas");
		GameObject controller = B.Object("GameController");
		controller.tag = "GameController";
		GamePlayController gameplay = controller.AddComponent<GamePlayController>();
		UIManager ui = controller.AddComponent<UIManager>();
		GUIManager gui = controller.AddComponent<GUIManager>();
		WeatherController weather = controller.AddComponent<WeatherController>();
		RoadGenerator road = controller.AddComponent<RoadGenerator>();
		UICarControls controls = controller.AddComponent<UICarControls>();

		B.Object("AccelerometerController").AddComponent<AccelerometerControllerPribevo>();
		ui.cameraObject = Camera("Main Camera", "MainCamera");
		CameraBehaviour chase = ui.cameraObject.AddComponent<CameraBehaviour>();
		chase.followPlayer = true;
		// Two camera views: index 0 sits close above the car, index 1 sits higher and 18 behind
		// it, each with its own downward tilt.
		chase.offsetPosition = new Vector3[] { new Vector3(0f, 2.2f, 0.6f), new Vector3(0f, 7f, -18f) };
		chase.offsetRotation = new Vector3[] { new Vector3(4f, 0f, 0f), new Vector3(12f, 0f, 0f) };
		ui.cameraObject.AddComponent<MKGlowSystem.MKGlow>();
		gameplay.slowMotionCamera = Camera("SlowMotionCamera", "SlowMotionCamera").AddComponent<SlowMotionCamera>();
		gameplay.initialPanCamera = Camera("InitialCamera", "InitialCamera").AddComponent<InitialPanCamera>();

		weather.sunLight = B.Object("Sun").AddComponent<Light>();
		weather.rainObject = B.Object("Rain");
		weather.rainObject.AddComponent<ParticleSystem>();
		for (int i = 0; i < 3; i++) {
			// The arrays are written by index, so skyboxCubemap and skyboxMaterial must already
			// hold at least three slots; names are built from LevelDayTime values 0, 1 and 2.
			weather.skyboxCubemap[i] = new Cubemap { name = "Sky" + (LevelDayTime)i };
			weather.skyboxMaterial[i] = new Material("Skybox" + (LevelDayTime)i);
		}

		// The road: two blocks leapfrogging with a trigger at each one's start, the lanes and the bounds.
		gameplay.roadMaterial = new Material("Road");
		gameplay.roadOneWayTex = new Texture2D(512, 512) { name = "RoadOneWay" };
		gameplay.roadTwoWayTex = new Texture2D(512, 512) { name = "RoadTwoWay" };
		// Block 0 sits at z -2791.69 and block 1 at 0, one BlockLength apart.
		road.firstRoadBlock = RoadBlock(0, road, gameplay.roadMaterial);
		road.secondRoadBlock = RoadBlock(1, road, gameplay.roadMaterial);
		GameObject lanes = B.Object("StreetPositions");
		for (int i = 0; i < 6; i++) {
			// Six one-way lanes centred on x 0: (i - 2.5) * 6 gives -15, -9, -3, 3, 9, 15.
			gameplay.streetPositionsOneWay[i] = B.Object("LaneOneWay" + i, lanes, new Vector3((i - 2.5f) * LaneWidth, 0f, 0f)).transform;
		}
		for (int i = 0; i < 3; i++) {
			// Right lanes take the positive side (3, 9, 15) and wrong-way lanes mirror them (-3,
			// -9, -15), so both sets line up with the one-way positions.
			gameplay.streetPositionsWright[i] = B.Object("LaneRight" + i, lanes, new Vector3((i + 0.5f) * LaneWidth, 0f, 0f)).transform;
			gameplay.streetPositionsWrong[i] = B.Object("LaneWrong" + i, lanes, new Vector3(-(i + 0.5f) * LaneWidth, 0f, 0f)).transform;
		}
		for (int side = -1; side <= 1; side += 2) {
			// Walls sit at x ±23.5 (3 * 6 + 5.5). Being 10 wide, their inner faces are at ±18.5,
			// which is 3.5 beyond the outermost lane centre.
			GameObject bound = B.Object(side < 0 ? "StreetBoundLeft" : "StreetBoundRight", null, new Vector3(side * (3f * LaneWidth + 5.5f), 0f, 0f));
			// At 400000 long in z, the wall spans about 143 block lengths.
			B.Box(bound, new Vector3(10f, 10f, 400000f));
		}

		gameplay.tutorialObject = RacePrefabs.Tutorial();
		gameplay.prefabCheckpoint = RacePrefabs.Effect<MeshRenderer>("Checkpoint");
		gameplay.prefabExplotion = RacePrefabs.Effect<ParticleSystem>("Explosion");
		gameplay.prefabExplotionSmoke = RacePrefabs.Effect<ParticleSystem>("ExplosionSmoke");
		gameplay.trafficCars = RacePrefabs.Traffic();

		GameObject music = B.Object("RaceMusic");
		music.tag = "MusicController";
		music.AddComponent<AudioSource>();
		MusicController songs = music.AddComponent<MusicController>();
		// The three arrays are parallel: element i of audioTracks, authorTracks and nameTracks
		// describe one song, so they must keep the same length and order.
		songs.audioTracks = new AudioClip[] { new AudioClip("Overdrive", 150f), new AudioClip("Night Lights", 140f), new AudioClip("Redline", 160f) };
		songs.authorTracks = new string[] { "The Pistons", "Neon Drive", "Asphalt" };
		songs.nameTracks = new string[] { "Overdrive", "Night Lights", "Redline" };
		GameObject sound = B.Object("SoundController");
		sound.AddComponent<AudioSource>();
		gui.garageSoundController = sound.AddComponent<GarageSoundController>();
		gui.garageSoundController.sfxAccept = new AudioClip("accept", 0.3f);
		gui.garageSoundController.sfxCancel = new AudioClip("cancel", 0.3f);
		gui.garageSoundController.sfxStartRace = new AudioClip("pause", 0.3f);

		// The race panel: HUD, distance bar, pause and camera buttons, touch and tilt controls.
		gui.panelRace = B.Object("PanelRace", canvas);
		ui.speedText = B.Text("Speed", gui.panelRace, "0");
		controls.kmhText = B.Text("SpeedUnit", gui.panelRace);
		ui.timeText = B.Text("Time", gui.panelRace);
		ui.countdownText = B.Text("Countdown", gui.panelRace);
		ui.nitroBar = B.Image("NitroBar", gui.panelRace);
		ui.healthBar = B.Image("HealthBar", gui.panelRace);
		// The bar is made on the canvas rather than under the race panel; only its place text goes
		// into the panel.
		ui.distanceControl = DistanceBar(canvas, gui.panelRace);
		B.Button("Pause", gui.panelRace, gui.ButtonPressPause);
		B.Button("Camera", gui.panelRace, gui.ButtonChangeCamera);
		controls.panelAnalogic = B.Object("TouchControls", gui.panelRace);
		// Controls are registered by name, so Brake and BrakeTilt reach the same UIManager methods
		// from the touch and tilt panels.
		controls.leftArrowImage = Control("Left", controls.panelAnalogic, ui.LeftDown, ui.LeftUp);
		controls.rightArrowImage = Control("Right", controls.panelAnalogic, ui.RightDown, ui.RightUp);
		controls.brakeImage = Control("Brake", controls.panelAnalogic, ui.BrakeDown, ui.BrakeUp);
		controls.nitroImage = Control("Nitro", controls.panelAnalogic, ui.NitroDown, ui.NitroUp);
		// The accelerator images get no Control entry; only their images are kept.
		controls.accelerationImage = B.Image("Accelerator", controls.panelAnalogic);
		controls.panelGyroscope = B.Object("TiltControls", gui.panelRace);
		controls.brakeImageGyro = Control("BrakeTilt", controls.panelGyroscope, ui.BrakeDown, ui.BrakeUp);
		controls.nitroImageGyro = Control("NitroTilt", controls.panelGyroscope, ui.NitroDown, ui.NitroUp);
		controls.accelerationImageGyro = B.Image("AcceleratorTilt", controls.panelGyroscope);
		controls.leftArrowOff = new Sprite { name = "LeftOff" };
		controls.leftArrowOn = new Sprite { name = "LeftOn" };
		controls.rightArrowOff = new Sprite { name = "RightOff" };
		controls.rightArrowOn = new Sprite { name = "RightOn" };
		controls.brakeOff = new Sprite { name = "BrakeOff" };
		controls.brakeOn = new Sprite { name = "BrakeOn" };
		controls.nitroOff = new Sprite { name = "NitroOff" };
		controls.nitroOn = new Sprite { name = "NitroOn" };
		controls.accelerationOff = new Sprite { name = "AccelerationOff" };
		controls.accelerationOn = new Sprite { name = "AccelerationOn" };
		B.Image("NitroEffect", canvas).gameObject.AddComponent<NitroEffect>();
		Image damage = B.Image("DamageEffect", canvas);
		damage.color = new Color(1f, 0f, 0f);
		damage.gameObject.AddComponent<DamageEffect>();

		gui.panelPause = B.Object("PanelPause", canvas);
		B.Text("PauseText", gui.panelPause, "PAUSE");
		B.Button("Resume", gui.panelPause, gui.ButtonPressResume);
		B.Button("Options", gui.panelPause, gui.ButtonPressOptions);
		B.Button("Home", gui.panelPause, gui.ButtonPressHome);
		B.Button("Restart", gui.panelPause, gui.ButtonPressRestart);
		gui.prefabDialogOptions = RacePrefabs.Options();
		gui.prefabDialogHome = RacePrefabs.Dialog("DialogHome", DialogType.Home, "Leave the race and go back to the map?", "HomeYes", "HomeNo", null);
		gui.prefabDialogRestart = RacePrefabs.Dialog("DialogRestart", DialogType.Restart, "Restart the race? It uses one fuel.", "RestartYes", "RestartNo", null);
		// This error dialog is not stored on gui; it reaches the game only as the fuel dialog's
		// dialogMovieError.
		GameObject error = RacePrefabs.Dialog("DialogFuelError", DialogType.Default, "The video did not finish.", "ErrorOk", null, null);
		gui.prefabDialogMovieFuel = RacePrefabs.Dialog("DialogFuel", DialogType.MovieForFuel, "Out of fuel. Watch a video for fuel?", "FuelYes", "FuelNo", error);

		// GUIManager is already on the controller here, as BuildFinishedPanel requires;
		// panelFinished is the manager's own GameObject.
		gui.uiFinalManager = RaceFinishedPanel.BuildFinishedPanel(canvas, controller, ui.distanceControl);
		gui.panelFinished = gui.uiFinalManager.gameObject;
	}

	static GameObject Camera(string name, string tag) {
		GameObject g = B.Object(name);
		g.tag = tag;
		g.AddComponent<Camera>();
		return g;
	}

	/// <summary>A road block; the player entering its trigger at the block's start moves the other block on.</summary>
	static GameObject RoadBlock(int index, RoadGenerator road, Material material) {
		// (index - 1) * BlockLength puts index 1 at the origin and index 0 one block behind it.
		GameObject block = B.Object("RoadBlock" + index, null, new Vector3(0f, 0f, (index - 1) * BlockLength));
		B.Object("RoadMesh", block).AddComponent<MeshRenderer>().sharedMaterial = material;
		GameObject trigger = B.Object("RoadTrigger", block);
		// NameToLayer returns -1 when no layer of that name exists, so the project needs a
		// RoadGenerator layer.
		trigger.layer = LayerMask.NameToLayer("RoadGenerator");
		B.Box(trigger, new Vector3(60f, 20f, 20f), true);
		RoadGeneratorCollider reporter = trigger.AddComponent<RoadGeneratorCollider>();
		// The index tells RoadGenerator which of the two blocks was entered.
		reporter.roadIndex = index;
		reporter.roadGenerator = road;
		return block;
	}

	/// <summary>
	/// The distance bar with the player's and four rivals' markers, and the place text and sprites. The bar
	/// stays out of the race panel, which the opening hides: it must start before the opening ends.
	/// </summary>
	static DistanceControl DistanceBar(GameObject canvas, GameObject panel) {
		GameObject bar = B.Object("DistanceBar", canvas);
		// The bar is 400 by 20, and each marker below is 20 by 20.
		bar.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 20f);
		DistanceControl distance = bar.AddComponent<DistanceControl>();
		distance.playerRectTransform = Marker(bar, "DistancePlayer", Color.white);
		Color[] colors = { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f) };
		// The rival marker count follows the colour array, four here.
		distance.aiRectTransform = new RectTransform[colors.Length];
		for (int i = 0; i < colors.Length; i++) {
			distance.aiRectTransform[i] = Marker(bar, "DistanceRival" + i, colors[i]);
		}
		distance.textRacePosition = B.Text("Position", panel);
		// The loop uses the array's own length, so spritesPositions must already be allocated; its
		// entries are named Place1, Place2 and so on.
		for (int i = 0; i < distance.spritesPositions.Length; i++) {
			distance.spritesPositions[i] = new Sprite { name = "Place" + (i + 1) };
		}
		return distance;
	}

	static RectTransform Marker(GameObject bar, string name, Color color) {
		Image image = B.Image(name, bar);
		image.color = color;
		RectTransform rect = image.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(20f, 20f);
		return rect;
	}

	/// <summary>A race control button: its image, and its press and release for the host's hold and release.</summary>
	static Image Control(string name, GameObject panel, Action down, Action up) {
		// Assigning through the indexer replaces an earlier entry with the same name. The button
		// is given no click handler, so this entry is the only path from the control to UIManager.
		Host.Controls[name] = (down, up);
		return B.Button(name, panel, null).image;
	}
}
