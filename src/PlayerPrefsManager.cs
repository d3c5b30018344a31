/*
 * Holds the player's progress, options and game-balance numbers in static fields and moves them to
 * and from Unity's PlayerPrefs. InitializeScript loads everything once per run. Each event method
 * (options saved, purchase, race start, race end, money received) writes only the groups that
 * event can change, flushes with PlayerPrefs.Save, and recomputes the derived star total and
 * leaderboard flags where needed. Booleans are stored as 0 or 1 ints under fixed keys. Per-car and
 * per-level values add the index to a key prefix. Car data goes through StatsCars, the first-race
 * flag through MapMenuController and timestamps through TimeStampManager.
 */
using UnityEngine;

public static class PlayerPrefsManager {

	//Temporary holder for Player Money and Stars
	public static int PlayerMoney;
	/// <summary>
	/// Restored on load with defaults of 0 for the car, 0 for the level and 1 for the camera.
	/// </summary>
	public static int PlayerCarIndex;
	public static int PlayerLevelIndex;
	public static int PlayerCameraIndex;
	public static bool AlreadyLoaded;

	// Special Offer Turns Check Helper
	public static int pribevoOfferTurnsCheckCounter;

	// Status of options
	public static bool enableMusic;
	public static bool enableSFX;
	public static bool enableVibration;
	public static bool enableKMH;
	public static bool enableGyro;

	// Tutorial status, to be used for checkpoint unlocking
	public static bool tutorialDefeatedFirstBoss;

	// Flags for cheats
	public static bool cheatMoney = false;
	/// <summary>
	/// When cheatMoney is true, LoadUserData replaces saved money with cheatMoneyValue. When
	/// cheatLevels is true, LoadLevelsData gives every level one star, which also feeds the star
	/// total and the leaderboard checks.
	/// </summary>
	public static bool cheatLevels = false;
	public static int cheatMoneyValue = 6000000;

	// Flag for Reset Save
	public static bool resetSave = false;
	// Initial money for new Player
	public static int initialMoney = 1250;

	#region Game balance
	// AI difficulty percentage, on the second and third place
	public static float percentageSecondPlace = 0.3f;
	public static float percentageThirdPlace = 0.2f;
	// AI checkpoint time percentage, on the second and third place
	public static float percentageSecondTime = 1.075f;
	public static float percentageThirdTime = 1.15f;
	// AI speed multipliers, ahead of the player and behind the player
	public static float[] difficultySpeedMultiplierAhead = { 0.85f, 0.88f, 0.91f, 0.93f, 1.00f };
	/// <summary>
	/// Both speed tables hold five entries and meet at 1.00 in the last one. At every other step
	/// the ahead value is below the behind value.
	/// </summary>
	public static float[] difficultySpeedMultiplierBehind = { 0.90f, 0.92f, 0.95f, 0.97f, 1.00f };
	// Distance between checkpoints (in meters)
	public static float leaderboardDistanceCheckpoint = 5000;
	// Time in seconds to advance the first checkpoint, each race has it's own value (12 for now)
	public static float[] leaderboardTimeInitial = {25, 24.5f, 24, 23.5f, 23, 22.5f, 22, 21.5f, 21, 20.5f, 20, 19.5f };
	// For the reast of checkpoints, the time increase per race (12 races for now)
	public static float[] leaderboardTimeIncrement = { 18, 17.5f, 17, 16.5f, 16, 15.5f, 15, 14.5f, 14, 13.5f, 13, 12.5f };
	/// <summary>
	/// Each per-race time table above has twelve entries, falling by 0.5 per race: 25 down to 19.5,
	/// and 18 down to 12.5.
	/// </summary>
	public static int leaderboardCarsMin = 10;
	public static int leaderboardCarsMax = 28;
	public static int leaderboardCarsIncrease = 2;
	public static int secondsCooldownSlowmotion = 45;
	public static int pribevoOfferTurnsCheckMin = 2;
	public static int pribevoOfferTurnsCheckMax = 4;
	public static int videosMoneyPerSession = 5;
	public static int videosMoneyActual = 0;
	public static int videoMoneyMin = 500;
	public static int videoMoneyMax = 15000;
	public static int videoMoneyMultiplier = 50;
	public static int giftMoneyMin = 1000;
	public static int giftMoneyMax = 100000;
	public static int giftMoneyMultiplier = 200;
	#endregion
	#region audio
	/// <summary>
	/// MusicController copies musicVolume into its AudioSource once, in Awake.
	/// </summary>
	public static float musicVolume = 0.26f;
	public static float sfxUIVolume = 0.75f;
	public static float sfxCrashVolume = 0.25f;
	public static float sfxEngineVolume = 1f;
	public static float sfxTurboVolume = 0.5f;
	public static float sfxBrakesVolume = 0.1f;
	public static float sfxHitSidesVolume = 1f;
	#endregion

	#region PlayerPrefs helpers
	/// <summary>
	/// Twelve colour-lock arrays of ten slots each, one array per car. True means locked, and a
	/// missing save key loads as locked.
	/// </summary>
	public static bool[] PlayerColorLocked_0 = new bool[10];
	public static bool[] PlayerColorLocked_1 = new bool[10];
	public static bool[] PlayerColorLocked_2 = new bool[10];
	public static bool[] PlayerColorLocked_3 = new bool[10];
	public static bool[] PlayerColorLocked_4 = new bool[10];
	public static bool[] PlayerColorLocked_5 = new bool[10];
	public static bool[] PlayerColorLocked_6 = new bool[10];
	public static bool[] PlayerColorLocked_7 = new bool[10];
	public static bool[] PlayerColorLocked_8 = new bool[10];
	public static bool[] PlayerColorLocked_9 = new bool[10];
	public static bool[] PlayerColorLocked_10 = new bool[10];
	public static bool[] PlayerColorLocked_11 = new bool[10];

	/// <summary>
	/// Sized 12 * 8 + 16 = 112 entries, one per level index. LevelTime must be at least as long,
	/// because the save and load loops walk both arrays with LevelStars.Length.
	/// </summary>
	public static int[] LevelStars = new int[12 * 8 + 16];
	public static int PlayerStars;
	public static float[] LevelTime = new float[12 * 8 + 16];
	/// <summary>
	/// One flag per race leaderboard, filled by CalculateLeaderboard.
	/// </summary>
	public static bool[] LevelLeaderboardEnabled = new bool[12];
	#endregion

	/// <summary>
	/// AlreadyLoaded turns every call after the first into a no-op, so later calls do not reload
	/// saved values over the ones in memory. resetSave wipes all PlayerPrefs keys first, so the
	/// loads fall back to their defaults. Stars and the leaderboard are computed last because both
	/// read the freshly loaded level and car data.
	/// </summary>
	public static void InitializeScript() {
		if (!AlreadyLoaded) {
			if (resetSave) {
				PlayerPrefs.DeleteAll ();
			}

			LoadUserData ();
			LoadCarsData ();
			LoadLevelsData ();
			CalculateStars ();
			CalculateLeaderboard ();
		}
		AlreadyLoaded = true;
	}

	/// <summary>
	/// Writes only user data. Car and level data keep whatever was last saved.
	/// </summary>
	public static void SaveOptions() {
		SaveUserData ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Recomputes the leaderboard after saving, because a purchase can fulfil the bought-car half
	/// of a leaderboard condition.
	/// </summary>
	public static void BoughtSomething() {
		SaveUserData ();
		SaveCarsData ();
		PlayerPrefs.Save ();
		CalculateLeaderboard ();
	}

	/// <summary>
	/// Recomputes nothing, since stars and purchases are not touched here.
	/// </summary>
	public static void StartingRace() {
		SaveUserData ();
		SaveCarsData ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Only this event saves level data. Stars are then summed again and the leaderboards rechecked
	/// from the updated LevelStars.
	/// </summary>
	public static void FinishedRace() {
		SaveUserData ();
		SaveLevelsData ();
		PlayerPrefs.Save ();
		CalculateStars ();
		CalculateLeaderboard ();
	}
	
	/// <summary>
	/// Writes just the cash key and leaves every other option and flag as last saved.
	/// </summary>
	public static void ReceivedMoney() {
		PlayerPrefs.SetInt ("PlayerCash", PlayerMoney);
		PlayerPrefs.Save ();
	}

	#region Helpers
	/// <summary>
	/// Sums all 112 slots. Unplayed levels hold 0, so stars of 3, 2 and 1 in three levels give a
	/// total of 6.
	/// </summary>
	private static void CalculateStars() {
		int tmpStars = 0;
		for (int i = 0; i < LevelStars.Length; i++) {
			tmpStars += LevelStars[i];
		}
		PlayerStars = tmpStars;
	}

	/// <summary>
	/// Leaderboard k opens when car k is bought and the level at its paired LevelStars index has at
	/// least one star: 3 for k = 0, 9 for k = 1, and so on up to 105 for k = 11. Flags are only
	/// ever set to true here, so an opened leaderboard stays open in memory even if its condition
	/// later fails.
	/// </summary>
	private static void CalculateLeaderboard() {
		if (LevelStars [3] > 0 && StatsCars.GetCarBought(0)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [0] = true;
		}
		if (LevelStars [9] > 0 && StatsCars.GetCarBought(1)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [1] = true;
		}
		if (LevelStars [16] > 0 && StatsCars.GetCarBought(2)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [2] = true;
		}
		if (LevelStars [23] > 0 && StatsCars.GetCarBought(3)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [3] = true;
		}
		if (LevelStars [31] > 0 && StatsCars.GetCarBought(4)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [4] = true;
		}
		if (LevelStars [40] > 0 && StatsCars.GetCarBought(5)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [5] = true;
		}
		if (LevelStars [49] > 0 && StatsCars.GetCarBought(6)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [6] = true;
		}
		if (LevelStars [59] > 0 && StatsCars.GetCarBought(7)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [7] = true;
		}
		if (LevelStars [70] > 0 && StatsCars.GetCarBought(8)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [8] = true;
		}
		if (LevelStars [81] > 0 && StatsCars.GetCarBought(9)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [9] = true;
		}
		if (LevelStars [93] > 0 && StatsCars.GetCarBought(10)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [10] = true;
		}
		if (LevelStars [105] > 0 && StatsCars.GetCarBought(11)) {
			PlayerPrefsManager.LevelLeaderboardEnabled [11] = true;
		}
	}

	/// <summary>
	/// Each bool is turned into 0 or 1 before storing, the same way LoadUserData reads it back. The
	/// method ends by letting TimeStampManager save its own state, so that state is written with
	/// every user-data save.
	/// </summary>
	private static void SaveUserData() {
		PlayerPrefs.SetInt("PlayerCash", PlayerMoney);

		PlayerPrefs.SetInt ("PlayerCarIndex", PlayerCarIndex);

		PlayerPrefs.SetInt ("PlayerLevelIndex", PlayerLevelIndex);

		PlayerPrefs.SetInt ("PlayerCameraIndex", PlayerCameraIndex);

		int _music = 0;
		if (!enableMusic) {
			_music = 0;
		}
		if (enableMusic) {
			_music = 1;
		}
		PlayerPrefs.SetInt ("PlayerMusic", _music);

		int _sfx = 0;
		if (!enableSFX) {
			_sfx = 0;
		}
		if (enableSFX) {
			_sfx = 1;
		}
		PlayerPrefs.SetInt ("PlayerSFX", _sfx);

		int _vibration = 0;
		if (!enableVibration) {
			_vibration = 0;
		}
		if (enableVibration) {
			_vibration = 1;
		}
		PlayerPrefs.SetInt ("PlayerVibration", _vibration);

		int _gyro = 0;
		if (!enableGyro) {
			_gyro = 0;
		}
		if (enableGyro) {
			_gyro = 1;
		}
		PlayerPrefs.SetInt ("PlayerGyro", _gyro);

		int _kmh = 0;
		if (!enableKMH) {
			_kmh = 0;
		}
		if (enableKMH) {
			_kmh = 1;
		}
		PlayerPrefs.SetInt ("PlayerKMH", _kmh);

		int _boss = 0;
		if (!tutorialDefeatedFirstBoss) {
			_boss = 0;
		}
		if (tutorialDefeatedFirstBoss) {
			_boss = 1;
		}
		PlayerPrefs.SetInt ("TutFirstBoss", _boss);

		int _race = 0;
		// The first-race flag lives on MapMenuController but is stored here under the TutFirstRace
		// key.
		if (!MapMenuController.firstRaceEverPlayed) {
			_race = 0;
		}
		if (MapMenuController.firstRaceEverPlayed) {
			_race = 1;
		}
		PlayerPrefs.SetInt ("TutFirstRace", _race);

		TimeStampManager.SaveStatus();
	}

	/// <summary>
	/// Writes one set of car keys for each entry in StatsCars.carPrice. Upgrade counts and colour
	/// are stored as plain ints per car.
	/// </summary>
	private static void SaveCarsData() {

		for (int i = 0; i < StatsCars.carPrice.Length; i++) {
			if (StatsCars.GetCarAvailable(i)) {
				PlayerPrefs.SetInt("CarAv_" + i.ToString(), 1);
			} else {
				PlayerPrefs.SetInt("CarAv_" + i.ToString(), 0);
			}

			if (StatsCars.GetCarBought(i)) {
				PlayerPrefs.SetInt ("CarBo_" + i.ToString (), 1);
			} else {
				PlayerPrefs.SetInt ("CarBo_" + i.ToString (), 0);
			}

			PlayerPrefs.SetInt ("CarUpAc_" + i.ToString(), StatsCars.UpgradeTimesAcceleration[i]);
			PlayerPrefs.SetInt ("CarUpSp_" + i.ToString(), StatsCars.UpgradeTimesSpeed[i]);
			PlayerPrefs.SetInt ("CarUpAr_" + i.ToString(), StatsCars.UpgradeTimesArmor[i]);
			PlayerPrefs.SetInt ("CarUpNt_" + i.ToString(), StatsCars.UpgradeTimesNitro[i]);

			PlayerPrefs.SetInt ("CarColor_" + i.ToString (), StatsCars.PlayerCarColor[i]);
		}

		// Lock flags use one key per slot, CarColorLockedN_i, where N is the car's array and i the
		// colour slot. A value of 1 means locked.
		int _locked;

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_0.Length; i++) {
			_locked = PlayerColorLocked_0[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked0_" + i.ToString (), _locked);
		}

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_1.Length; i++) {
			_locked = PlayerColorLocked_1[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked1_" + i.ToString (), _locked);
		}

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_2.Length; i++) {
			_locked = PlayerColorLocked_2[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked2_" + i.ToString (), _locked);
		}

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_3.Length; i++) {
			_locked = PlayerColorLocked_3[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked3_" + i.ToString (), _locked);
		}

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_4.Length; i++) {
			_locked = PlayerColorLocked_4[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked4_" + i.ToString (), _locked);
		}

		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_5.Length; i++) {
			_locked = PlayerColorLocked_5[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked5_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_6.Length; i++) {
			_locked = PlayerColorLocked_6[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked6_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_7.Length; i++) {
			_locked = PlayerColorLocked_7[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked7_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_8.Length; i++) {
			_locked = PlayerColorLocked_8[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked8_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_9.Length; i++) {
			_locked = PlayerColorLocked_9[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked9_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_10.Length; i++) {
			_locked = PlayerColorLocked_10[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked10_" + i.ToString (), _locked);
		}
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_11.Length; i++) {
			_locked = PlayerColorLocked_11[i] ? 1 : 0;
			PlayerPrefs.SetInt ("CarColorLocked11_" + i.ToString (), _locked);
		}
	}

	/// <summary>
	/// Writes stars and times side by side under MapStars_i and MapTimes_i for all 112 indices.
	/// </summary>
	private static void SaveLevelsData() {
		for (int i = 0; i < LevelStars.Length; i++) {
			PlayerPrefs.SetInt ("MapStars_" + i.ToString (), LevelStars [i]);
			PlayerPrefs.SetFloat ("MapTimes_" + i.ToString (), LevelTime [i]);
		}
	}

	private static void LoadUserData() {
		// A first run with no saved cash starts with initialMoney, which is 1250.
		PlayerMoney = PlayerPrefs.GetInt ("PlayerCash", initialMoney);

		PlayerCarIndex = PlayerPrefs.GetInt ("PlayerCarIndex", 0);

		PlayerLevelIndex = PlayerPrefs.GetInt ("PlayerLevelIndex", 0);

		PlayerCameraIndex = PlayerPrefs.GetInt ("PlayerCameraIndex", 1);

		// A saved value other than 0 or 1 matches neither branch and leaves the flag as it was,
		// which is false on a fresh start. Defaults are music, SFX and gyro on and vibration off.
		int _music = PlayerPrefs.GetInt ("PlayerMusic", 1);
		if (_music == 0) {
			enableMusic = false;
		}
		if (_music == 1) {
			enableMusic = true;
		}

		int _sfx = PlayerPrefs.GetInt ("PlayerSFX", 1);
		if (_sfx == 0) {
			enableSFX = false;
		}
		if (_sfx == 1) {
			enableSFX = true;
		}

		int _vibration = PlayerPrefs.GetInt ("PlayerVibration", 0);
		if (_vibration == 0) {
			enableVibration = false;
		}
		if (_vibration == 1) {
			enableVibration = true;
		}

		int _gyro = PlayerPrefs.GetInt ("PlayerGyro", 1);
		if (_gyro == 0) {
			enableGyro = false;
		}
		if (_gyro == 1) {
			enableGyro = true;
		}

		// If the key does not exist, pick the unit from the device language
		if (!PlayerPrefs.HasKey ("PlayerKMH")) {
			if (Application.systemLanguage == SystemLanguage.English) { // If the device is in english and KMH does not exist, set to MPH
				enableKMH = false;
			} else {
				enableKMH = true;
			}
		} else {
			// Once a PlayerKMH key exists, the saved choice wins over the device language.
			// SaveUserData writes this key on every save.
			int _kmh = PlayerPrefs.GetInt ("PlayerKMH", 0);
			if (_kmh == 0) {
				enableKMH = false;
			}
			if (_kmh == 1) {
				enableKMH = true;
			}
		}

		int _boss = PlayerPrefs.GetInt ("TutFirstBoss", 0);
		if (_boss == 0) {
			tutorialDefeatedFirstBoss = false;
		}
		if (_boss == 1) {
			tutorialDefeatedFirstBoss = true;
		}

		int _race = PlayerPrefs.GetInt ("TutFirstRace", 0);
		if (_race == 0) {
			MapMenuController.firstRaceEverPlayed = false;
		}
		if (_race == 1) {
			MapMenuController.firstRaceEverPlayed = true;
		}

		// Applied after loading, so it overrides the saved cash in memory. The next save then
		// writes this value back.
		if (cheatMoney) {
			PlayerMoney = cheatMoneyValue;
		}

		// TimeStampManager restores its own state as part of the user-data load.
		TimeStampManager.LoadStatus ();
	}

	/// <summary>
	/// A missing key reads as 0, so a car without saved data starts unavailable, unbought and
	/// without upgrades. Car 0 is the exception, because it is forced to available.
	/// </summary>
	private static void LoadCarsData() {

		for (int i = 0; i < StatsCars.carPrice.Length; i++) {
			int _available = PlayerPrefs.GetInt ("CarAv_" + i.ToString(), 0);
			if (i == 0) {	// The first car is always available
				_available = 1;
			}
			// A saved value other than 0 or 1 calls neither setter and leaves the current
			// StatsCars value.
			if (_available == 0) { 
				StatsCars.SetCarAvailable(i, false);
			} else if (_available == 1) {
				StatsCars.SetCarAvailable(i, true);
			}

			int _bought = PlayerPrefs.GetInt("CarBo_" + i.ToString(), 0);
			if (_bought == 0) { 
				StatsCars.SetCarBought(i, false);
			}
			else if (_bought == 1) {
				StatsCars.SetCarBought(i, true);
			}

			StatsCars.UpgradeTimesAcceleration[i] = PlayerPrefs.GetInt ("CarUpAc_" + i.ToString(), 0);
			StatsCars.UpgradeTimesSpeed[i] = PlayerPrefs.GetInt ("CarUpSp_" + i.ToString(), 0);
			StatsCars.UpgradeTimesArmor[i] = PlayerPrefs.GetInt ("CarUpAr_" + i.ToString(), 0);
			StatsCars.UpgradeTimesNitro[i] = PlayerPrefs.GetInt ("CarUpNt_" + i.ToString(), 0);

			// The presence of CarColor_0 decides for all cars at once. If it exists, every car's
			// colour is read, and a missing one reads as 0. If not, cars 0 to 11 get colour 0 and
			// any higher index keeps its current value.
			if (PlayerPrefs.HasKey("CarColor_0")) {
				StatsCars.PlayerCarColor [i] = PlayerPrefs.GetInt ("CarColor_" + i.ToString (), 0);
			} else {
				int _color = 0;
				switch (i) {
				case 0:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 1:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 2:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 3:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 4:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 5:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 6:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 7:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 8:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 9:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 10:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				case 11:
					StatsCars.PlayerCarColor [i] = _color;
					break;
				}
			}
		}

		int _locked;

		// All twelve lock arrays are walked using the length of PlayerColorLocked_0, which works
		// because each holds ten slots. A missing key reads as 1, so colours start locked.
		for (int i = 0; i < PlayerPrefsManager.PlayerColorLocked_0.Length; i++) {
			_locked = PlayerPrefs.GetInt ("CarColorLocked0_" + i.ToString (), 1);
			PlayerColorLocked_0 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked1_" + i.ToString (), 1);
			PlayerColorLocked_1 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked2_" + i.ToString (), 1);
			PlayerColorLocked_2 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked3_" + i.ToString (), 1);
			PlayerColorLocked_3 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked4_" + i.ToString (), 1);
			PlayerColorLocked_4 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked5_" + i.ToString (), 1);
			PlayerColorLocked_5 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked6_" + i.ToString (), 1);
			PlayerColorLocked_6 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked7_" + i.ToString (), 1);
			PlayerColorLocked_7 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked8_" + i.ToString (), 1);
			PlayerColorLocked_8 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked9_" + i.ToString (), 1);
			PlayerColorLocked_9 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked10_" + i.ToString (), 1);
			PlayerColorLocked_10 [i] = (_locked == 1) ? true : false;

			_locked = PlayerPrefs.GetInt ("CarColorLocked11_" + i.ToString (), 1);
			PlayerColorLocked_11 [i] = (_locked == 1) ? true : false;
		}
	}

	/// <summary>
	/// Missing keys give 0 stars and a time of 0. With cheatLevels, each level is set to one star
	/// after its saved value is read, while saved times are kept.
	/// </summary>
	private static void LoadLevelsData() {
		for (int i = 0; i < LevelStars.Length; i++) {
			LevelStars [i] = PlayerPrefs.GetInt ("MapStars_" + i.ToString (),0);
			LevelTime [i] = PlayerPrefs.GetFloat ("MapTimes_" + i.ToString (),0);
			if (cheatLevels) {
				LevelStars[i] = 1;
			}
		}
	}
	#endregion
}
