using UnityEngine;

/// <summary>
/// The twelve cars: names, prices, default stats (0 to 1, lerped between each car's min and max in
/// the race), paint and the upgrades bought. Ownership and upgrades are loaded and saved by
/// PlayerPrefsManager.
/// </summary>
public static class StatsCars {

	public static string[] carName = {
		"Street Kid", "Social Coupe", "City Hatch", "Road Runner",
		"Night Cruiser", "Desert Fox", "Tunnel Rat", "Bridge Burner",
		"Highway Star", "Thunder GT", "Venom RS", "Apex Legend"
	};

	// Car 0 fits the starting money; car 1 is unlocked by the Facebook invite only, its price only
	// sets its upgrade costs.
	public static int[] carPrice = {
		1000, 4000, 8000, 14000, 22000, 32000,
		45000, 60000, 80000, 105000, 135000, 170000
	};

	// Defaults stay at or below 0.75 so three upgrades (0.15) or a level's AiDifficulty keep
	// every stat within 0..1.
	public static float[] carDefaultSpeed =        { 0.20f, 0.25f, 0.29f, 0.34f, 0.38f, 0.43f, 0.47f, 0.52f, 0.56f, 0.61f, 0.66f, 0.72f };
	public static float[] carDefaultAcceleration = { 0.22f, 0.24f, 0.30f, 0.33f, 0.39f, 0.42f, 0.48f, 0.51f, 0.57f, 0.60f, 0.66f, 0.70f };
	public static float[] carDefaultArmor =        { 0.25f, 0.30f, 0.28f, 0.36f, 0.35f, 0.44f, 0.42f, 0.50f, 0.52f, 0.58f, 0.62f, 0.68f };
	public static float[] carDefaultNitro =        { 0.20f, 0.22f, 0.27f, 0.30f, 0.36f, 0.40f, 0.45f, 0.50f, 0.55f, 0.60f, 0.65f, 0.75f };

	/// <summary>
	/// RGB of each paint colour, filled from PaintObjectScript.carColorMain by GarageScript; the
	/// rivals' colours index it.
	/// </summary>
	public static Vector3[] colorCodes = new Vector3[10];
	public static int[] PlayerCarColor = new int[12];

	public static int[] UpgradeTimesSpeed = new int[12];
	public static int[] UpgradeTimesAcceleration = new int[12];
	public static int[] UpgradeTimesArmor = new int[12];
	public static int[] UpgradeTimesNitro = new int[12];
	public static int upgradeMaxTimes = 3;
	public static float upgradeValue = 0.05f;

	// Each upgrade costs this fraction of the car's price.
	public static float upgradeCostMaxSpeed = 0.15f;
	public static float upgradeCostAcceleration = 0.15f;
	public static float upgradeCostArmor = 0.10f;
	public static float upgradeCostNitro = 0.12f;

	private static bool[] carAvailable = new bool[12];
	private static bool[] carBought = new bool[12];

	public static bool GetCarAvailable(int _car) {
		return carAvailable[_car];
	}

	public static void SetCarAvailable(int _car, bool _available) {
		carAvailable[_car] = _available;
	}

	public static bool GetCarBought(int _car) {
		return carBought[_car];
	}

	/// <summary>
	/// A bought car is also available.
	/// </summary>
	public static void SetCarBought(int _car, bool _bought) {
		carBought[_car] = _bought;
		if (_bought) {
			carAvailable[_car] = true;
		}
	}

	public static float GetCarSpeed(int _car) {
		return carDefaultSpeed[_car] + UpgradeTimesSpeed[_car] * upgradeValue;
	}

	public static float GetCarAcceleration(int _car) {
		return carDefaultAcceleration[_car] + UpgradeTimesAcceleration[_car] * upgradeValue;
	}

	public static float GetCarArmor(int _car) {
		return carDefaultArmor[_car] + UpgradeTimesArmor[_car] * upgradeValue;
	}

	public static float GetCarNitro(int _car) {
		return carDefaultNitro[_car] + UpgradeTimesNitro[_car] * upgradeValue;
	}
}
