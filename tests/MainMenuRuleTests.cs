/*
 * Builds the main menu inside the test process and calls the garage, paint, fuel and gift code
 * directly, reading fields and statics rather than printed text. Each test starts from
 * GameRun.FreshEngine, so statics and saves begin as at a first run in a new folder. Engine.Step
 * runs one frame where a change has to reach the scene. The last test saves, overwrites the values
 * in memory and reloads through GameRun.Restart to check what persists.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules the main menu and garage rest on, on the host's scene built in this process.</summary>
public class MainMenuRuleTests {

	/// <summary>The main menu built on a fresh save, one frame run; its GarageManager.</summary>
	private static GameObject Menu() {
		GameRun.FreshEngine();
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("Splash");
		// MainMenu is loaded after Splash, in the order the running game opens them.
		Engine.LoadScene("MainMenu");
		Engine.Step();
		return GameObject.Find("GarageManager");
	}

	private static void AssertPart(GameObject part, string material, bool enabled) {
		TuningButtons button = part.GetComponent<TuningButtons>();
		Assert.Equal(material, button.MyRenderer.sharedMaterial.name);
		Assert.Equal(enabled, button.IsEnabled);
	}

	[Fact]
	public void UpgradePricesAreShareOfTheCarPriceAndStatusesFollowMoneyAndTheLimit() {
		GameObject manager = Menu();
		// Car 3 is bought, its acceleration is at the limit of 3, and there is 2,000 to spend.
		// Three NextCar calls from car 0 select it.
		StatsCars.SetCarBought(3, true);
		StatsCars.UpgradeTimesAcceleration[3] = 3;
		PlayerPrefsManager.PlayerMoney = 2000;
		GarageInputScript input = manager.GetComponent<GarageInputScript>();
		input.NextCar();
		input.NextCar();
		input.NextCar();
		GarageTuningController tuning = manager.GetComponent<GarageTuningController>();
		Assert.Equal(2100, tuning.SpeedPrice);
		Assert.Equal(2100, tuning.AccelerationPrice);
		Assert.Equal(1400, tuning.HandlingPrice);
		Assert.Equal(1680, tuning.NitroPrice);
		TuningButtonsFather parts = tuning.carPlatformsObject[3].GetComponent<TuningButtonsFather>();
		// Speed at 2,100 costs more than the 2,000 held, so it shows red but stays enabled.
		// Acceleration at its limit shows full and is disabled. Handling and nitro are affordable
		// and show green.
		AssertPart(parts.buttonMaxSpeed, "TuningRed", true);
		AssertPart(parts.buttonAcceleration, "TuningFull", false);
		AssertPart(parts.buttonHandling, "TuningGreen", true);
		AssertPart(parts.buttonNitro, "TuningGreen", true);

		input.NextCar();
		// On car 4, which is not bought, handling shows full and disabled.
		AssertPart(tuning.carPlatformsObject[4].GetComponent<TuningButtonsFather>().buttonHandling, "TuningFull", false);
	}

	/// <summary>
	/// The video pays stars × 50, from $500 to $15,000, and the gift pays stars × 200, from $1,000
	/// to $100,000. 20 stars give 1,000 and 4,000. 0 stars give the minimums. 600 stars would give
	/// 30,000 and 120,000, so both are cut to the maximums.
	/// </summary>
	[Theory]
	[InlineData(0, "$1,000", "$500")]
	[InlineData(20, "$4,000", "$1,000")]
	[InlineData(600, "$100,000", "$15,000")]
	public void GiftAndVideoMoneyAreStarsTimesTheMultiplierWithinTheLimits(int stars, string gift, string video) {
		GameObject manager = Menu();
		PlayerPrefsManager.PlayerStars = stars;
		GarageInputScript input = manager.GetComponent<GarageInputScript>();
		input.buttonVideoForMoney.SetActive(false);
		Engine.Step();
		Assert.Equal(video, input.buttonVideoTextMoney.text);
		GameObject giftCanvas = UnityEngine.Object.Instantiate(input.prefabGiftCanvas);
		Assert.Equal(gift, giftCanvas.GetComponent<CanvasGiftBehaviour>().moneyText.text);
		GameObject dialog = UnityEngine.Object.Instantiate(input.prefabDialogMovieForMoney);
		Assert.EndsWith(video, dialog.GetComponent<CanvasDialogDefault>().textModifier.text);
	}

	[Fact]
	public void ColourSlotsZeroToTwoAreFreeAndBuyingUnlocksOnlyTheSelectedCarsSlot() {
		GameObject manager = Menu();
		PaintObjectScript paint = manager.GetComponent<PaintObjectScript>();
		// Slot 1 is marked locked for car 3 yet shows no lock, because slots 0 to 2 are free. Slot
		// 4 is cleared for car 3 only, so car 0 still shows its lock.
		PlayerPrefsManager.PlayerColorLocked_3[1] = true;
		PlayerPrefsManager.PlayerColorLocked_3[4] = false;
		paint.UpdateLocks();
		Assert.False(paint.carColorLocked_3[1].lockObject.activeSelf);
		Assert.False(paint.carColorLocked_3[4].IsLocked);
		Assert.True(paint.carColorLocked_0[4].lockObject.activeSelf);

		StatsCars.SetCarBought(0, true);
		PlayerPrefsManager.PlayerMoney = 100;
		// Buying slot 7 for car 0 costs exactly the 100 held. It unlocks only car 0's slot; car
		// 1's slot 7 stays locked.
		paint.SelectColor(7, true);
		manager.GetComponent<GarageScript>().BuyColor();
		Assert.False(PlayerPrefsManager.PlayerColorLocked_0[7]);
		Assert.True(PlayerPrefsManager.PlayerColorLocked_1[7]);
		Assert.False(paint.carColorLocked_0[7].lockObject.activeSelf);
		Assert.Equal(7, StatsCars.PlayerCarColor[0]);
		Assert.Equal(0, PlayerPrefsManager.PlayerMoney);
	}

	[Fact]
	public void FuelComesBackAUnitEveryTenMinutesUpToFullAndTheGiftEveryTwelveHours() {
		GameObject manager = Menu();
		PlayerPrefs.SetInt("PlayerFuel", 2);
		// 1,250 s at 600 s per unit restores two units, so fuel goes from 2 to 4. 50 s are already
		// spent on the next unit, which leaves 550 s, shown as 09:10, or 09:09 once another second
		// passes. The gift stamp of 11 h leaves one hour of the 12 h wait.
		PlayerPrefs.SetString("FuelStamp", DateTime.UtcNow.AddSeconds(-1250).Ticks.ToString());
		PlayerPrefs.SetString("GiftStamp", DateTime.UtcNow.AddHours(-11).Ticks.ToString());
		TimeStampManager.LoadStatus();
		Assert.Equal(4, TimeStampManager.PlayerFuel);
		Assert.Matches("09:(09|10)", TimeStampManager.RetrieveTimeFuel());
		Assert.Matches("(00:59:\\d\\d|01:00:00)", TimeStampManager.RetrieveTimeGift());

		GameObject fuelDialog = manager.GetComponent<GarageInputScript>().prefabFuelCanvas.GetComponent<CanvasFuelBehaviour>().prefabCanvasVideoForFuel;
		// Accepting the fuel video fills the tank. Using one unit then restarts a full ten-minute
		// wait.
		UnityEngine.Object.Instantiate(fuelDialog).GetComponent<CanvasDialogDefault>().ButtonAffirmative();
		Engine.Step();
		Assert.Equal(TimeStampManager.FuelMax, TimeStampManager.PlayerFuel);
		Assert.Equal("FULL", TimeStampManager.RetrieveTimeFuel());
		TimeStampManager.ConsumeFuel();
		Assert.Matches("(09:59|10:00)", TimeStampManager.RetrieveTimeFuel());

		PlayerPrefs.SetString("GiftStamp", DateTime.UtcNow.AddHours(-12).Ticks.ToString());
		TimeStampManager.LoadStatus();
		Assert.Equal("READY!", TimeStampManager.RetrieveTimeGift());
		TimeStampManager.GiveGift(300);
		Assert.False(TimeStampManager.CheckTimeGift());
		Assert.Matches("11:59:\\d\\d", TimeStampManager.RetrieveTimeGift());
	}

	[Fact]
	public void OptionsCarFuelAndGiftHoldAfterARestart() {
		GameRun.FreshEngine();
		// Values are set and saved, then overwritten in memory. After Restart the saved values
		// must come back, not the overwrites.
		PlayerPrefsManager.enableSFX = false;
		PlayerPrefsManager.enableVibration = true;
		PlayerPrefsManager.enableGyro = false;
		PlayerPrefsManager.enableKMH = true;
		PlayerPrefsManager.PlayerCarIndex = 5;
		TimeStampManager.ConsumeFuel();
		TimeStampManager.GiveGift(300);
		PlayerPrefsManager.SaveOptions();
		PlayerPrefsManager.enableSFX = true;
		PlayerPrefsManager.enableKMH = false;
		PlayerPrefsManager.PlayerCarIndex = 0;
		TimeStampManager.PlayerFuel = 0;
		PlayerPrefsManager.PlayerMoney = 0;

		GameRun.Restart();
		Assert.False(PlayerPrefsManager.enableSFX);
		Assert.True(PlayerPrefsManager.enableVibration);
		Assert.False(PlayerPrefsManager.enableGyro);
		Assert.True(PlayerPrefsManager.enableKMH);
		Assert.Equal(5, PlayerPrefsManager.PlayerCarIndex);
		Assert.Equal(TimeStampManager.FuelMax - 1, TimeStampManager.PlayerFuel);
		Assert.False(TimeStampManager.CheckTimeGift());
		Assert.Equal(PlayerPrefsManager.initialMoney + 300, PlayerPrefsManager.PlayerMoney);
	}
}
