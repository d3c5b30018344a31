/*
 * Assembles the main menu and garage scene in code. Build makes the long-lived objects first
 * (transition options, music, sound controller), then puts five garage scripts on one manager
 * object and gives them shared colours. Next it builds every dialog as a prefab before handing it
 * to the scripts, then the light, the cameras, and the twelve cars with their tuning parts and
 * paint swatches. The canvas panels and stat bars come last, and several of them read fields set
 * earlier. MainMenuReadout objects sit beside things the menus draw, so the host's show command
 * can print their state as text.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Builds the MainMenu scene: the main menu and the garage (GarageManager with its scripts, the
/// twelve cars on their cylinders with tuning platforms and paint swatches, stat bars, cameras, top
/// bar, title) and their dialogs as prefabs. The transition object and the menu music outlive the
/// scene by their own scripts.
/// </summary>
public static class MainMenuScene {

	/// <summary>
	/// Sizes the three per-car arrays. Car also looks up PaintObjectScript fields carColorLocked_0
	/// to carColorLocked_11 by name, so a different count needs those fields to match.
	/// </summary>
	private const int Cars = 12;
	/// <summary>
	/// These button colours are shared by the four garage scripts, and Disabled is also the options
	/// dialog's off colour.
	/// </summary>
	private static readonly Color Enabled = Color.white;
	private static readonly Color Disabled = new Color(0.5f, 0.5f, 0.5f, 1f);

	public static void Build() {
		GameObject transition = B.Object("GarageToRaceObject");
		transition.tag = "SceneTransitionOptions";
		transition.AddComponent<SceneTransitionOptions>();
		Music();
		GameObject sound = B.Object("SoundController");
		sound.AddComponent<AudioSource>();
		GarageSoundController sfx = sound.AddComponent<GarageSoundController>();
		// GetFields lists public fields, and each one gets a clip named after it, so every public
		// field of GarageSoundController must accept an AudioClip or SetValue throws.
		foreach (FieldInfo clip in typeof(GarageSoundController).GetFields()) {
			clip.SetValue(sfx, new AudioClip(clip.Name, 1f));
		}
		B.Object("EventSystem");

		GameObject manager = B.Object("GarageManager");
		GarageScript garage = manager.AddComponent<GarageScript>();
		GarageInputScript input = manager.AddComponent<GarageInputScript>();
		GarageTuningController tuning = manager.AddComponent<GarageTuningController>();
		PaintObjectScript paint = manager.AddComponent<PaintObjectScript>();
		GarageCarsRotation rotation = manager.AddComponent<GarageCarsRotation>();
		// Chained assignment gives all four scripts the same enabled and disabled colours.
		garage.buttonEnableColor = input.buttonEnableColor = tuning.buttonEnableColor = paint.buttonEnableColor = Enabled;
		garage.buttonDisableColor = input.buttonDisableColor = tuning.buttonDisableColor = paint.buttonDisableColor = Disabled;

		// This is built first because the money dialog, the fuel dialog and the gift canvas take
		// it as the dialog shown when a video fails.
		GameObject videoError = Dialog("DialogVideoError", DialogType.Default, "The video was not watched to the end.", null);
		GameObject movieForMoney = Dialog("DialogMovieForMoney", DialogType.MovieForMoney, "Watch a video and win $", videoError);
		garage.dialogFacebookError = Dialog("DialogFacebookError", DialogType.Default, "Invite at least two friends to unlock this car.", null);
		garage.prefabMovieForMoney = input.prefabDialogMovieForMoney = movieForMoney;
		input.prefabCanvasVideoError = videoError;
		input.prefabDialogQuit = Dialog("DialogQuit", DialogType.Quit, "Do you want to leave the game?", null);
		input.prefabDialogFacebookUnlock = Dialog("DialogFacebookUnlock", DialogType.ShareForCar, "Invite two friends to unlock this car?", null);
		input.prefabDialogOptions = Options();
		input.prefabGiftCanvas = Gift(videoError);
		// The fuel canvas wraps the movie-for-fuel dialog. TopBar later copies
		// input.prefabFuelCanvas, so this assignment must run before TopBar.
		garage.prefabFuelCanvas = input.prefabFuelCanvas = Fuel(Dialog("DialogMovieForFuel", DialogType.MovieForFuel, "Watch a video for free fuel?", videoError));

		garage.directionalLight = B.Object("DirectionalLight").AddComponent<Light>();
		garage.lightUnlocked = 1f;
		garage.lightLocked = 0.35f;
		garage.cameraMainMenu = CameraObject("MainMenuCamera");
		garage.cameraObject = CameraObject("GarageCamera");
		GarageCamera garageCamera = garage.cameraObject.AddComponent<GarageCamera>();
		// The poster anchor matches where CameraObject places both cameras, (0, 2, -12); the cars
		// anchor is 7 units nearer and pitched down 10 degrees.
		garageCamera.positionPoster = B.Object("CameraPoster", null, new Vector3(0f, 2f, -12f)).transform;
		garageCamera.positionCars = B.Object("CameraCars", null, new Vector3(0f, 1.8f, -5f)).transform;
		garageCamera.positionCars.rotation = Quaternion.Euler(10f, 0f, 0f);
		rotation.cameraTransform = garage.cameraObject.transform;

		tuning.tuningButtonsGreen = new Material("TuningGreen");
		tuning.tuningButtonsRed = new Material("TuningRed");
		tuning.tuningButtonsFull = new Material("TuningFull");
		// Ten paint colours blend with k. k = 0 gives main (0, 1, 0.5) and reflection (0, 0.5,
		// 0.25); k = 9 gives (1, 0, 0.5) and (0.5, 0, 0.25). Each reflection is half the main
		// colour in red, green and blue.
		paint.carColorMain = new Color[10];
		paint.carColorReflection = new Color[10];
		for (int k = 0; k < 10; k++) {
			paint.carColorMain[k] = new Color(k / 9f, 1f - k / 9f, 0.5f, 1f);
			paint.carColorReflection[k] = new Color(k / 18f, 0.5f - k / 18f, 0.25f, 1f);
		}
		// These are allocated before the loop because Car writes slot i of each.
		garage.carCylinders = new GameObject[Cars];
		garage.carLocks = new GameObject[Cars];
		tuning.carPlatformsObject = new GameObject[Cars];
		// One selector prefab is shared by every car's platform.
		GameObject selector = B.Prefab("TuningSelector");
		for (int i = 0; i < Cars; i++) {
			Car(i, garage, tuning, paint, selector);
		}

		// The canvas comes after the cars and dialogs because TopBar and the panels wire buttons
		// to fields and prefabs already set above.
		GameObject canvas = B.Object("MenuCanvas");
		TopBar(canvas, input);
		MainPanel(canvas, garage, input);
		GaragePanel(canvas, garage, input, tuning, paint);
		Stats(garage);
	}

	private static void Music() {
		GameObject music = B.Object("MenuMusic");
		music.tag = "MusicController";
		AudioSource source = music.AddComponent<AudioSource>();
		MusicController controller = music.AddComponent<MusicController>();
		controller.isMainMenuController = true;
		// The three track arrays line up by index, three entries each, and the MusicPlaying
		// readout reports whether this source plays.
		controller.audioTracks = new AudioClip[] { new AudioClip("MenuTrack1", 140f), new AudioClip("MenuTrack2", 155f), new AudioClip("MenuTrack3", 170f) };
		controller.authorTracks = new string[] { "The Night Drivers", "Asphalt Echo", "Neon Lane" };
		controller.nameTracks = new string[] { "Midnight Run", "Redline", "City Lights" };
		MainMenuReadout.Of(music, "MusicPlaying").music = source;
	}

	private static GameObject CameraObject(string name) {
		// Both cameras start at the same point and carry the MainCamera tag.
		GameObject camera = B.Object(name, null, new Vector3(0f, 2f, -12f));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	/// <summary>Car i: its cylinder with the model's body and lock, and its platform with the four tuning parts and ten paint swatches.</summary>
	private static void Car(int i, GarageScript garage, GarageTuningController tuning, PaintObjectScript paint, GameObject selector) {
		// Cylinders stand 4 apart on x, so car 5 is at x = 20; only car 0 is raised, by 0.3.
		GameObject cylinder = B.Object("CarCylinder" + i, null, new Vector3(4f * i, i == 0 ? 0.3f : 0f, 0f));
		// Each car body gets its own material, named CarBody plus the index.
		B.Object("CarBody", B.Object("CarModel", cylinder)).AddComponent<MeshRenderer>().sharedMaterial = new Material("CarBody" + i);
		garage.carCylinders[i] = cylinder;
		// The lock is a LOCKED text parented to the cylinder, so it moves with it.
		garage.carLocks[i] = B.Text("CarLock" + i, cylinder, "LOCKED").gameObject;

		// The platform is a child of the cylinder, and its TuningButtonsFather holds the four part
		// objects.
		GameObject platform = B.Object("TuningPlatform" + i, cylinder);
		TuningButtonsFather father = platform.AddComponent<TuningButtonsFather>();
		father.selectorPrefab = selector;
		// Part indices 0 to 3 run speed, acceleration, handling, nitro, and each index also sets
		// its part's x place.
		father.buttonMaxSpeed = Part("Speed" + i, 0, father, tuning);
		father.buttonAcceleration = Part("Acceleration" + i, 1, father, tuning);
		father.buttonHandling = Part("Handling" + i, 2, father, tuning);
		father.buttonNitro = Part("Nitro" + i, 3, father, tuning);
		tuning.carPlatformsObject[i] = platform;

		ColorButtons[] swatches = new ColorButtons[10];
		for (int k = 0; k < swatches.Length; k++) {
			// Swatch k carries colour index k, the same k as in the paint arrays, plus its own
			// lock child.
			swatches[k] = B.Object("Color" + i + "_" + k, platform).AddComponent<ColorButtons>();
			swatches[k].colorIndex = k;
			swatches[k].paintObjectScript = paint;
			swatches[k].garageTuningController = tuning;
			swatches[k].lockObject = B.Object("ColorLock" + i + "_" + k, swatches[k].gameObject);
		}
		// Stores this car's swatches in the field named carColorLocked_ plus i. If that field is
		// missing, GetField returns null and the call throws.
		typeof(PaintObjectScript).GetField("carColorLocked_" + i).SetValue(paint, swatches);
	}

	private static GameObject Part(string name, int index, TuningButtonsFather father, GarageTuningController tuning) {
		// x = 0.3 * index - 0.45 lays the four parts at -0.45, -0.15, 0.15 and 0.45, centred on
		// the platform and 0.6 forward.
		GameObject part = B.Object(name, father.gameObject, new Vector3(0.3f * index - 0.45f, 0f, 0.6f));
		// A thin box, 0.25 by 0.05 by 0.25, gives each part a collider.
		B.Box(part, new Vector3(0.25f, 0.05f, 0.25f));
		part.AddComponent<MeshRenderer>();
		TuningButtons button = part.AddComponent<TuningButtons>();
		button.buttonIndex = index;
		button.tuningButtonsFather = father;
		button.garageTuningController = tuning;
		return part;
	}

	private static void TopBar(GameObject canvas, GarageInputScript input) {
		GameObject top = B.Object("TopBar", canvas);
		TopBarBehaviour bar = top.AddComponent<TopBarBehaviour>();
		bar.prefabFuelCanvas = input.prefabFuelCanvas;
		bar.fuelBars = Units("FuelBar", top);
		bar.fuelTimeLeft = B.Text("FuelTimeLeft", top);
		// OpenWindowPromotional belongs to the bar whose prefabFuelCanvas was just set.
		B.Button("ButtonFuel", top, bar.OpenWindowPromotional);
		input.playerMoneyText = B.Text("PlayerMoneyText", top);
		B.Text("PlayerStarsText", top);
		// The video button's object is kept, and its money text is made as a child of it.
		input.buttonVideoForMoney = B.Button("VideoForMoney", top, input.ButtonVideoForMoney).gameObject;
		input.buttonVideoTextMoney = B.Text("VideoMoneyText", input.buttonVideoForMoney);
	}

	private static void MainPanel(GameObject canvas, GarageScript garage, GarageInputScript input) {
		// The panel is stored on the garage script and also used here as the parent of the menu's
		// contents.
		GameObject menu = garage.panelMainMenu = B.Object("PanelMainMenu", canvas);
		Text title = B.Text("Title", menu, "STREET RACING");
		GarageInitialTitleAnimation animation = title.gameObject.AddComponent<GarageInitialTitleAnimation>();
		// Prints the title's anchored position rounded, for example "0,120".
		MainMenuReadout.Of(menu, "TitlePosition").rect = title.GetComponent<RectTransform>();
		GameObject bottom = B.Object("BottomMenu", menu);
		// The bottom menu's RectTransform is handed to the title animation.
		animation.bottomMenuTransform = bottom.AddComponent<RectTransform>();
		B.Button("ButtonGarage", bottom, input.ButtonGarage);
		B.Button("ButtonOptions", bottom, input.ButtonOptions);
		B.Button("ButtonLeaderboards", bottom, input.ButtonLeaderboards);
		B.Button("ButtonAchievements", bottom, input.ButtonAchievements);
		B.Button("ButtonMore", bottom, input.ButtonMore);
		animation.buttonShareGeneral = B.Button("ButtonShareGeneral", menu, input.ButtonShareGeneral).GetComponent<RectTransform>();
		animation.buttonShareFacebook = B.Button("ButtonShareFacebook", menu, input.ButtonShareFacebook).GetComponent<RectTransform>();
		animation.buttonGift = B.Button("ButtonGift", menu, input.ButtonGift).GetComponent<RectTransform>();
		animation.giftTimeText = B.Text("GiftTime", menu);
		// Find needs an active object named PribevoEngine in the loaded scene when Build runs.
		// Without it, GetComponent is called on null and Build stops with an exception.
		PribevoEngine engine = GameObject.Find("PribevoEngine").GetComponent<PribevoEngine>();
		B.Button("ButtonRate", menu, engine.RateWindow);
		B.Button("ButtonFacebookPage", menu, engine.FacebookPage);
		B.Button("ButtonFacebookLogin", menu, engine.FacebookLogin);
		B.Button("ButtonMoreGames", menu, engine.MoreGames);
	}

	private static void GaragePanel(GameObject canvas, GarageScript garage, GarageInputScript input, GarageTuningController tuning, PaintObjectScript paint) {
		GameObject panel = garage.panelGarage = B.Object("PanelGarage", canvas);
		B.Button("ButtonMainMenu", panel, input.MainMenu);
		B.Button("ButtonNext", panel, input.NextCar);
		B.Button("ButtonPrevious", panel, input.PreviousCar);
		garage.textCarName = B.Text("CarName", panel);
		// ButtonBuy and ButtonBuyPart each hold a label named CarPriceBuy, and both start empty.
		garage.buttonBuy = Labelled("ButtonBuy", panel, input.BuyCar, "CarPriceBuy", "");
		garage.buttonPlay = Labelled("ButtonPlay", panel, input.LoadMap, "PlayLabel", "PLAY");
		garage.buttonFacebookUnlock = Labelled("ButtonFacebookUnlock", panel, input.FacebookUnlockButton, "FacebookUnlockLabel", "UNLOCK WITH FRIENDS");
		garage.buttonLeaderboard = Labelled("ButtonCarLeaderboard", panel, input.LeaderboardButton, "CarLeaderboardLabel", "LEADERBOARD");
		tuning.buttonBuyPartObject = Labelled("ButtonBuyPart", panel, input.UpgradeStats, "CarPriceBuy", "");
		paint.buttonColorBuy = Labelled("ButtonBuyColor", panel, input.BuyColor, "ColorPriceBuy", "100");
		tuning.buttonTuningObject = B.Button("ButtonTuning", panel, input.TuningButton).gameObject;
		// Index 0 is the paint sprite and 1 the tuning sprite. The face starts on 1, and the
		// TuningFace readout reports the face's sprite.
		tuning.buttonTuningSprite = new Sprite[] { new Sprite { name = "paint" }, new Sprite { name = "tuning" } };
		Image face = B.Image("Image", tuning.buttonTuningObject);
		face.sprite = tuning.buttonTuningSprite[1];
		MainMenuReadout.Of(tuning.buttonTuningObject, "TuningFace").image = face;
	}

	/// <summary>The stats panel over the chosen car: four bars and the upgrade counts.</summary>
	private static void Stats(GarageScript garage) {
		// The stats canvas stands in the world at (0, 1.5, 1), not under MenuCanvas.
		garage.statsCanvas = B.Object("StatsCanvas", null, new Vector3(0f, 1.5f, 1f));
		GameObject stats = garage.statsObject = B.Object("Stats", garage.statsCanvas);
		// Bar order is Speed, Acceleration, Armor, Nitro, matching the four upgrade texts below.
		garage.graphicStats = new BarsStats[] { Bar("Speed", stats), Bar("Acceleration", stats), Bar("Armor", stats), Bar("Nitro", stats) };
		garage.textUpgradeSpeed = B.Text("UpgradeSpeed", stats);
		garage.textUpgradeAcceleration = B.Text("UpgradeAcceleration", stats);
		garage.textUpgradeArmor = B.Text("UpgradeArmor", stats);
		garage.textUpgradeNitro = B.Text("UpgradeNitro", stats);
	}

	private static BarsStats Bar(string name, GameObject stats) {
		GameObject g = B.Object(name + "Bar", stats);
		BarsStats bar = g.AddComponent<BarsStats>();
		// Each bar has thirty current segments and thirty preview segments. The readout counts the
		// enabled ones, so 12 lit and 3 previewed print "12/30 (3)".
		bar.fillActual = new Image[30];
		bar.fillUpgrade = new Image[30];
		for (int i = 0; i < bar.fillActual.Length; i++) {
			bar.fillActual[i] = B.Image("Segment", g);
			bar.fillUpgrade[i] = B.Image("Preview", g);
		}
		MainMenuReadout.Of(g, name + "Stat").bar = bar;
		return bar;
	}

	/// <summary>A button with a label text under it.</summary>
	private static GameObject Labelled(string name, GameObject parent, Action onClick, string labelName, string label) {
		Button button = B.Button(name, parent, onClick);
		B.Text(labelName, button.gameObject, label);
		return button.gameObject;
	}

	/// <summary>One marker per fuel unit (FuelMax of them), each a "#".</summary>
	private static GameObject[] Units(string name, GameObject parent) {
		// Marker names count from 1: FuelBar1, FuelBar2 and so on.
		GameObject[] units = new GameObject[TimeStampManager.FuelMax];
		for (int i = 0; i < units.Length; i++) {
			units[i] = B.Text(name + (i + 1), parent, "#").gameObject;
		}
		return units;
	}

	/// <summary>A CanvasDialogDefault of this type: Ok on a plain message, else Yes and No.</summary>
	private static GameObject Dialog(string name, DialogType type, string message, GameObject movieError) {
		GameObject dialog = B.Prefab(name);
		CanvasDialogDefault script = dialog.AddComponent<CanvasDialogDefault>();
		script.myDialogType = type;
		script.dialogMovieError = movieError;
		script.textModifier = B.Text("DialogText", dialog, message);
		// Only DialogType.Default gets a single Ok; every other type gets Yes and No, wired to the
		// affirmative and negative handlers.
		if (type == DialogType.Default) {
			B.Button("Ok", dialog, script.ButtonAffirmative);
		} else {
			B.Button("Yes", dialog, script.ButtonAffirmative);
			B.Button("No", dialog, script.ButtonNegative);
		}
		return dialog;
	}

	private static GameObject Options() {
		GameObject dialog = B.Prefab("DialogOptions");
		OptionsMenuController options = dialog.AddComponent<OptionsMenuController>();
		options.colorOn = new Color(0.2f, 0.9f, 0.2f, 1f);
		options.colorOff = Disabled;
		options.spriteToggleLeft = new Sprite { name = "ToggleLeft" };
		options.spriteToggleRight = new Sprite { name = "ToggleRight" };
		// Music, sound and vibration show their state by colour; tilt and km/h show it by sprite.
		options.imageControllerMusic = Toggle("Music", options, options.ChangeMusic, false);
		options.imageControllerSound = Toggle("Sound", options, options.ChangeSound, false);
		options.imageControllerVibration = Toggle("Vibration", options, options.ChangeVibration, false);
		options.imageControllerGyro = Toggle("Tilt", options, options.ChangeGyro, true);
		options.imageControllerKMH = Toggle("Kmh", options, options.ChangeKMH, true);
		B.Button("Accept", dialog, options.ButtonAccept);
		B.Button("Cancel", dialog, options.ButtonCancel);
		return dialog;
	}

	/// <summary>A toggle button whose image shows the option by colour or by sprite, with its readout NAMEState.</summary>
	private static Image Toggle(string name, OptionsMenuController options, Action change, bool bySprite) {
		Button button = B.Button(name, options.gameObject, change);
		MainMenuReadout readout = MainMenuReadout.Of(button.gameObject, name + "State");
		readout.toggle = true;
		readout.image = button.image;
		// With bySprite, on means the image shows spriteToggleRight; otherwise on means its colour
		// equals colorOn.
		readout.onSprite = bySprite ? options.spriteToggleRight : null;
		readout.onColor = options.colorOn;
		return button.image;
	}

	private static GameObject Gift(GameObject videoError) {
		GameObject gift = B.Prefab("GiftCanvas");
		CanvasGiftBehaviour script = gift.AddComponent<CanvasGiftBehaviour>();
		// The gift canvas shares the video-error dialog with the money and fuel dialogs.
		script.dialogMovieError = videoError;
		B.Text("GiftTitle", gift, "A gift for you!");
		script.backgroundRays = B.Image("GiftRays", gift).gameObject;
		script.giftObject = B.Button("Gift", gift, script.ButtonGift).gameObject;
		script.moneyText = B.Text("GiftMoney", gift);
		// The money object is the money text's own object.
		script.moneyObject = script.moneyText.gameObject;
		script.buttonCloseObject = B.Button("CloseGift", gift, script.ButtonClose).gameObject;
		script.buttonDuplicateObject = B.Button("DoubleGift", gift, script.ButtonDuplicate).gameObject;
		return gift;
	}

	private static GameObject Fuel(GameObject movieForFuel) {
		GameObject fuel = B.Prefab("FuelCanvas");
		CanvasFuelBehaviour script = fuel.AddComponent<CanvasFuelBehaviour>();
		script.prefabCanvasVideoForFuel = movieForFuel;
		script.fuelTimeLeft = B.Text("FuelWindowTime", fuel);
		// The window has its own unit markers, named FuelUnit1 onward.
		script.fuelArray = Units("FuelUnit", fuel);
		script.buttonGas = B.Button("FreeGas", fuel, script.ButtonFreeGas);
		B.Button("CloseFuel", fuel, script.ButtonCloseWindow);
		return fuel;
	}
}
