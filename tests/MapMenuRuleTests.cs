/*
 * Drives the MapMenu scene directly inside the test process and checks the rules behind it:
 * rewards still unpaid, star locks, hidden levels past the first unbeaten boss, camera limits,
 * leaderboard submission and what happens on return from a won race. OpenMap writes a save,
 * restarts the engine, resets the static flags the map reads, then loads Splash and MapMenu with a
 * hand-made GarageToRaceObject. Each test then reads scene objects or static state, or calls
 * SelectLevel again after changing PlayerPrefsManager values. Static state outlives a single test,
 * so OpenMap and some tests clear it before they begin.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the map's jobs rest on, on the MapMenu scene built in this process.</summary>
public class MapMenuRuleTests {

	/// <summary>The map opened on this save, as from the garage (or back from a race when comingFromRace is set).</summary>
	static MapMenuController OpenMap(string save, bool comingFromRace = false, bool comingFromWin = false, System.Action setUp = null) {
		// The save goes in as PlayerPrefs.json inside a fresh engine folder, so only the keys
		// given here exist when Restart reads it.
		File.WriteAllText(Path.Combine(GameRun.FreshEngine(), "PlayerPrefs.json"), save);
		GameRun.Restart();
		// setUp runs after the save is loaded and before the scene, so it can override values the
		// save has just set, such as ad counters.
		if (setUp != null) {
			setUp();
		}
		// These flags are static and can stay set from an earlier test, so they are cleared before
		// MapMenu reads them.
		CanvasDialogDefault.IsOpen = ControllerMenuFirstTime.IsOpen = false;
		MapMenuController.firstTimeAlreadyInitiated = false;
		MapMenuController.comingFromRace = comingFromRace;
		MapMenuController.comingFromWin = comingFromWin;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("Splash");
		// The map expects an object tagged SceneTransitionOptions to write the chosen level into,
		// so one is created here after Splash and before MapMenu.
		GameObject options = new GameObject("GarageToRaceObject");
		options.tag = "SceneTransitionOptions";
		options.AddComponent<SceneTransitionOptions>();
		Engine.LoadScene("MapMenu");
		Engine.Run(0.2f);
		return GameObject.Find("MapMenuController").GetComponent<MapMenuController>();
	}

	static LevelObject Level(int index) {
		return GameObject.Find("Level" + index).GetComponent<LevelObject>();
	}

	static Renderer Part(int level, string name) {
		return Level(level).SelectorTransform.Find(name).GetComponent<Renderer>();
	}

	static float CameraZ() {
		return Camera.main.transform.position.z;
	}

	[Fact]
	public void RewardsLeftUnpaidFollowTheStarsEarned() {
		MapMenuController map = OpenMap("{\"ints\":{\"MapStars_0\":1}}");
		// With one star, the third-place sum is 0 and first place pays 250, while RewardText still
		// lists the full sums. levelReward holds what is left to pay and the text does not.
		SceneTransitionOptions options = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
		Assert.Equal(new[] { 250, 150, 0 }, options.levelReward);
		Assert.Equal("1st $400  2nd $150  3rd $0", GameObject.Find("RewardText").GetComponent<Text>().text);
		// Raising the stars and selecting again refills the array. At 2 stars only first place
		// still pays, and at 3 stars nothing does.
		PlayerPrefsManager.LevelStars[0] = 2;
		map.SelectLevel(Level(0));
		Assert.Equal(new[] { 250, 0, 0 }, options.levelReward);
		PlayerPrefsManager.LevelStars[0] = 3;
		map.SelectLevel(Level(0));
		Assert.Equal(new[] { 0, 0, 0 }, options.levelReward);
		// Level 3 is a boss and has a single reward, which drops to 0 once it holds one star.
		map.SelectLevel(Level(3));
		Assert.Equal(new[] { 2750 }, options.levelReward);
		PlayerPrefsManager.LevelStars[3] = 1;
		map.SelectLevel(Level(3));
		Assert.Equal(new[] { 0 }, options.levelReward);
	}

	[Fact]
	public void LevelIsLockedUntilThePlayerHasItsStars() {
		// With 2 stars and level 2 selected, the level needs 3 stars. Play is removed from the
		// scene and LockedText takes its place.
		MapMenuController map = OpenMap("{\"ints\":{\"MapStars_0\":2,\"PlayerLevelIndex\":2}}");
		Assert.True(MapMenuLevelDescription.IsLevelLocked);
		Assert.Null(GameObject.Find("ButtonPlay"));
		Assert.Equal("Needs 3 stars", GameObject.Find("LockedText").GetComponent<Text>().text);
		// Only PlayerStars is raised here, so SelectLevel decides the lock from that total and not
		// from MapStars_0.
		PlayerPrefsManager.PlayerStars = 3;
		map.SelectLevel(Level(2));
		Assert.False(MapMenuLevelDescription.IsLevelLocked);
		Assert.NotNull(GameObject.Find("ButtonPlay"));
		Assert.Null(GameObject.Find("LockedText"));
	}

	[Fact]
	public void LevelsAfterTheFirstUnbeatenBossAreHidden() {
		OpenMap("{\"ints\":{\"MapStars_0\":2}}");
		// Stars are numbered from 0, so with 2 stars Star1 is lit and Star2 is not.
		Assert.Equal("StarOn", Part(0, "Star1").sharedMaterial.name);
		Assert.Equal("StarOff", Part(0, "Star2").sharedMaterial.name);
		// Level 3, the first boss, is the last one drawn. Everything after it is hidden, and the
		// scroll limit stops at its z.
		Assert.True(Part(3, "MainMesh").enabled);
		Assert.False(Part(4, "MainMesh").enabled);
		Assert.False(Part(5, "Star0").enabled);
		Assert.Equal(Level(3).transform.position.z, MapMenuInputScript.LimitZPosition);

		// Once boss 3 holds a star, the map opens as far as level 9 and the limit moves there.
		OpenMap("{\"ints\":{\"MapStars_3\":1}}");
		Assert.True(Part(8, "MainMesh").enabled);
		Assert.True(Part(9, "MainMesh").enabled);
		Assert.False(Part(10, "MainMesh").enabled);
		Assert.Equal(Level(9).transform.position.z, MapMenuInputScript.LimitZPosition);
	}

	[Fact]
	public void CameraStaysBetweenTheStartAndTheFirstUnbeatenBoss() {
		OpenMap("{}");
		Slider bar = GameObject.Find("ScrollBar").GetComponent<Slider>();
		// A swipe to the right from the start cannot go past the first end: the camera stays at z
		// 40 and the bar at 0.
		Engine.Swipe(new Vector2(640f, 360f), new Vector2(900f, 0f));
		Engine.Run(2f);
		Assert.Equal(40f, CameraZ());
		Assert.Equal(0f, bar.value);
		for (int i = 0; i < 3; i++) {
			Engine.Swipe(new Vector2(640f, 360f), new Vector2(-900f, 0f));
			Engine.Run(2f);
		}
		Assert.Equal(Level(3).transform.position.z, CameraZ());
		// The bar is the distance travelled from z 40 divided by 2360.
		Assert.Equal((40f - CameraZ()) / 2360f, bar.value, 4);
		Assert.Equal(3, PlayerPrefsManager.PlayerLevelIndex);
		// Only the selected level's selector is scaled up to 1.6. The level passed on the way
		// stays at 1.
		Assert.Equal(1.6f, Level(3).SelectorTransform.localScale.x, 3);
		Assert.Equal(1f, Level(2).SelectorTransform.localScale.x, 3);
	}

	[Fact]
	public void LeaderboardTimeIsSubmittedOnceInHundredths() {
		// PlayGamesPlatform.Scores is static, so it is emptied before the count below means
		// anything.
		PlayGamesPlatform.Scores.Clear();
		OpenMap("{\"floats\":{\"MapTimes_6\":83.47}}");
		// A saved best of 83.47 s is sent as 8347 hundredths.
		Assert.Equal(new long[] { 8347 }, PlayGamesPlatform.Scores["leaderboard_0"]);
		// Loading the map a second time does not add another score to the list.
		Engine.LoadScene("MapMenu");
		Engine.Run(0.2f);
		Assert.Single(PlayGamesPlatform.Scores["leaderboard_0"]);
	}

	[Fact]
	public void ReturnFromAWinMovesOnShowsTheDueAdAndTheRateOfferPaysOnce() {
		GoogleAnalyticsV4.Events.Clear();
		OpenMap("{\"ints\":{\"PlayerLevelIndex\":1,\"TutFirstBoss\":1}}", true, true, () => {
			// The interstitial counter is set to its flag and the offer counter to 1, so this
			// return from a win shows the ad and the rate offer.
			UIFinalManager.InterstitialCounter = UIFinalManager.InterstitialCounterFlag;
			PlayerPrefsManager.pribevoOfferTurnsCheckCounter = 1;
		});
		Assert.Contains(GoogleAnalyticsV4.Events, e => e.StartsWith("InterstitialImpression/Win/"));
		// Coming back from a win on level 1 moves the camera on to level 2, 5 units past it.
		Assert.Equal(Level(2).transform.position.z + 5f, CameraZ());
		Assert.Equal("Rate the game and get $500", GameObject.Find("CanvasRateForMoneyText").GetComponent<Text>().text);
		Engine.Click("RateYes");
		Engine.Step();
		Assert.Equal("market://details?id=" + PribevoEngine.PackageId, Engine.OpenedURLs[0]);
		// The $500 from the offer leaves the player with 1750, and the money text shows it with a
		// thousands separator.
		Assert.Equal(1750, PlayerPrefsManager.PlayerMoney);
		Assert.Equal("1,750", GameObject.Find("PlayerMoneyText").GetComponent<Text>().text);

		// The counter and the race flag are set again, yet the offer does not come back, so it
		// pays only once.
		PlayerPrefsManager.pribevoOfferTurnsCheckCounter = 1;
		MapMenuController.comingFromRace = true;
		Engine.LoadScene("MapMenu");
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("RateYes"));
	}
}
