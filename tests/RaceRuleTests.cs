/*
 * Builds a race scene directly inside the test process and checks the rules the race rests on:
 * ranking, traffic batches and braking, armour, nitro, leaderboard checkpoints and road
 * decorations. StartRace plays the part of the map: it fills a GarageToRaceObject, loads Race and
 * steps one frame, and then tests move the player or cars and step the engine. Field and Call use
 * reflection to reach private members of gameplay objects. Decorations lists the decoration
 * objects in the scene by name and rounded z, and other test classes can use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the race rests on, on a race scene built in this process.</summary>
public class RaceRuleTests {

	/// <summary>
	/// A race as the map leaves it: the kept engine objects from Splash, GarageToRaceObject filled as
	/// MapMenuController.SelectLevel fills it (car 0, rivals 0 to 3), then the Race scene, touch controls.
	/// </summary>
	public static SceneTransitionOptions StartRace(LevelMode mode, params LevelTheme[] themes) {
		// PlayerPrefs are set only after the fresh engine is created, so TutorialShownAlready
		// keeps the tutorial from opening over the race.
		GameRun.FreshEngine();
		PlayerPrefs.SetInt("TutorialShownAlready", 1);
		PlayerPrefsManager.enableGyro = false;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("Splash");
		GameObject garage = new GameObject("GarageToRaceObject");
		garage.tag = "SceneTransitionOptions";
		SceneTransitionOptions options = garage.AddComponent<SceneTransitionOptions>();
		options.CarColor = new Color32(200, 10, 10, 255);
		options.CarSpeed = 0.2f;
		options.CarAcceleration = 0.22f;
		options.CarArmor = 0.25f;
		options.CarNitro = 0.2f;
		// A Leaderboard race uses level 6, and every other mode uses level 0.
		options.levelIndex = mode == LevelMode.Leaderboard ? 6 : 0;
		options.levelMode = mode;
		// If no themes are passed, the race gets City_0, Bridge and Tunnel.
		options.levelTheme = themes.Length > 0 ? themes : new LevelTheme[] { LevelTheme.City_0, LevelTheme.Bridge, LevelTheme.Tunnel };
		options.levelTraffic = 12;
		options.levelReward = new int[] { 500, 300, 200 };
		// There are four rivals, each with model i and all stats at 0.3.
		for (int i = 0; i < 4; i++) {
			options.CarModelColor[i, 0] = i;
			options.CarEnemySpeed[i] = options.CarEnemyAcceleration[i] = options.CarEnemyArmor[i] = options.CarEnemyNitro[i] = 0.3f;
		}
		Engine.LoadScene("Race");
		// One frame is stepped so the scene's startup code has run before the options are
		// returned.
		Engine.Step();
		return options;
	}

	/// <summary>
	/// Reads a private instance field by name. It fails when no such field exists.
	/// </summary>
	static T Field<T>(object owner, string name) {
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	/// <summary>
	/// Calls a private instance method that takes no arguments.
	/// </summary>
	static void Call(object owner, string method) {
		owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, null);
	}

	static UIManager UI() {
		return GameObject.Find("GameController").GetComponent<UIManager>();
	}

	static GameObject Player() {
		return GameObject.Find("ObjectPlayer");
	}

	[Fact]
	public void RankingGivesTiesToTheCarAhead() {
		StartRace(LevelMode.Race);
		DistanceControl distance = UI().distanceControl;
		float[] rivals = { 100f, 50f, 50f, -10f };
		for (int i = 0; i < rivals.Length; i++) {
			GameObject.Find("ObjectAI_" + i).transform.position = new Vector3(0f, 0f, rivals[i]);
		}
		Player().transform.position = new Vector3(0f, 0f, 50f);
		// The player is -1 in the result. At z 50 the player ranks behind both rivals at 50, and
		// the tied rivals come out as 2 before 1.
		Assert.Equal(new int[] { 0, 2, 1, -1, 3 }, distance.CalculatePositions());
		// 0.01 ahead is enough for the player to move in front of both tied rivals.
		Player().transform.position = new Vector3(0f, 0f, 50.01f);
		Assert.Equal(new int[] { 0, -1, 2, 1, 3 }, distance.CalculatePositions());
	}

	[Fact]
	public void TrafficTopsUpInBatchesWithAtMostTwoHeavyOfDifferentKinds() {
		StartRace(LevelMode.Race);
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		List<GameObject> traffic = Field<List<GameObject>>(gameplay, "trafficCarsArray");
		int before = 0;
		// Each batch adds at most 2 cars and never goes past 12. At most 2 cars are heavy,
		// actualHeavyTraffic matches their number, and no two heavy cars share an index.
		for (int batch = 0; batch < 30; batch++) {
			Call(gameplay, "GenerateTrafficCars");
			Assert.InRange(traffic.Count, before, Math.Min(12, before + 2));
			List<TrafficCarBehaviour> heavy = traffic.Select(t => t.GetComponent<TrafficCarBehaviour>()).Where(t => t.isHeavyCar).ToList();
			Assert.InRange(heavy.Count, 0, 2);
			Assert.Equal(heavy.Count, gameplay.actualHeavyTraffic);
			Assert.Equal(heavy.Select(t => t.ActualHeavyIndex).Distinct().Count(), heavy.Count);
			before = traffic.Count;
		}
		Assert.Equal(12, traffic.Count);
		// If there is a heavy car it is deleted, so actualHeavyIndex must lose exactly one entry.
		// Otherwise the entry count stays the same.
		GameObject gone = traffic.FirstOrDefault(t => t.GetComponent<TrafficCarBehaviour>().isHeavyCar) ?? traffic[0];
		int heavyBefore = gameplay.actualHeavyTraffic;
		gameplay.DeleteCar(gone);
		Assert.Equal(11, traffic.Count);
		Assert.Equal(gone.GetComponent<TrafficCarBehaviour>().isHeavyCar ? heavyBefore - 1 : heavyBefore, gameplay.actualHeavyIndex.Count);
	}

	/// <summary>A light traffic car driving on a free lane of its own at x = 500, this far ahead of the player.</summary>
	static TrafficCarBehaviour Traffic(float z) {
		// z is taken relative to the player. The car is loaded as a one-way lane car at lane 0.
		z += Player().transform.position.z;
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		TrafficCarBehaviour car = ((GameObject)UnityEngine.Object.Instantiate(gameplay.trafficCars[0], new Vector3(500f, 0f, z), Quaternion.identity)).GetComponent<TrafficCarBehaviour>();
		car.LoadData(UI(), gameplay, Player(), gameplay.streetPositionsOneWay, 0, true);
		return car;
	}

	[Fact]
	public void TrafficBrakesForTheCarAheadEasesOffWhenTheLaneClearsAndStopsRightBehindAWreck() {
		StartRace(LevelMode.Race);
		// The two cars are 25 apart in the same lane, so the rear one brakes.
		TrafficCarBehaviour car = Traffic(100f), ahead = Traffic(125f);
		Call(car, "CheckForward");
		Assert.True(car.IsBreaking);
		// The car ahead pulls away past the safe distance: the braking car speeds up again at its own rate.
		for (int i = 0; i < 3; i++) {
			Engine.Step();
		}
		float slowed = car.SpeedActual;
		ahead.transform.position += new Vector3(0f, 0f, 100f);
		Call(car, "CheckForward");
		Engine.Step();
		// Once the car ahead is past the safe distance, the rear car still counts as braking but
		// speeds up by 3 per second.
		Assert.Equal(slowed + 3f * Time.deltaTime, car.SpeedActual, 3);
		// Moving the car ahead 400 sideways clears the lane. Braking ends, and speed rises by 6
		// per second up to SpeedOriginal.
		ahead.transform.position += new Vector3(400f, 0f, 0f);
		Call(car, "CheckForward");
		Assert.False(car.IsBreaking);
		Engine.Step();
		Assert.Equal(Math.Min(car.SpeedOriginal, slowed + 6f * Time.deltaTime), car.SpeedActual, 3);

		// A wreck 0.2 units ahead, checked twice: the car turns into a body once.
		ahead.transform.position = car.transform.position + new Vector3(0f, 0f, 9.2f);
		ahead.gameObject.AddComponent<Rigidbody>();
		Call(car, "CheckTrafficDisaster");
		Call(car, "CheckTrafficDisaster");
		Assert.False(car.MyCollider.enabled);
	}

	[Fact]
	public void ArmourTakesItsShareOffEachHit() {
		StartRace(LevelMode.Race);
		PlayerControl player = Player().GetComponent<PlayerControl>();
		player.SetCarStats(30f, 15000f, 0f, 3f);
		player.ApplyHitForce(new Vector3(0f, 0f, 100f));
		// With no armour, a hit of 100 takes 0.35 of the health.
		Assert.Equal(0.65f, player.CarHealth, 4);
		player.SetCarStats(30f, 15000f, 0.5f, 3f);
		player.ApplyHitForce(new Vector3(0f, 0f, 100f));
		// With armour 0.5, the same hit takes 0.175, half of that, so 0.65 falls to 0.475. The
		// health bar shows the same value.
		Assert.Equal(0.475f, player.CarHealth, 4);
		Assert.Equal(0.475f, UI().healthBar.fillAmount, 4);
		// With this armour a hit of 300 would take 0.525. That is more than the 0.475 left, so
		// health stops at 0, the car explodes and the game ends.
		player.ApplyHitForce(new Vector3(0f, 0f, 300f));
		Assert.Equal(0f, player.CarHealth);
		Assert.True(PlayerControl.IsExploding && GamePlayController.IsGameEnded);
	}

	[Fact]
	public void NitroLastsTheCarsSecondsAndRefillsInTwenty() {
		StartRace(LevelMode.Race);
		UnityEngine.UI.Image bar = UI().nitroBar;
		// 6.5 s is run first so the race is under way before Nitro is held.
		Engine.Run(6.5f);
		Host.Command("hold Nitro");
		Engine.Run(1f);
		// Nitro lasts Lerp(2, 5, 0.2) = 2.6 s for nitro stat 0.2, so after 1 s the bar is about 1
		// - 1/2.6 ≈ 0.62.
		float seconds = Mathf.Lerp(2f, 5f, 0.2f);
		Assert.Equal(1f - 1f / seconds, bar.fillAmount, 1);
		Engine.Run(2f);
		Assert.False(Player().GetComponent<PlayerControl>().IsNitro);
		// After 3 s held, which is more than 2.6, nitro is off and the bar is nearly empty.
		Assert.InRange(bar.fillAmount, 0.01f, 0.03f);
		Host.Command("release Nitro");
		Engine.Run(4f);
		// At a full refill in 20 s, 4 s adds about 0.2 to the small amount left.
		Assert.InRange(bar.fillAmount, 0.21f, 0.23f);
	}

	[Fact]
	public void EachCheckpointPassedAddsTimeAndTrafficUpToTheCap() {
		StartRace(LevelMode.Leaderboard);
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		UIManager ui = gameplay.GetComponent<UIManager>();
		Assert.Equal(PlayerPrefsManager.leaderboardTimeInitial[0], ui.TimeLeft);
		// A Leaderboard race starts with the first time value and with traffic at the minimum plus
		// one increase.
		Assert.Equal(PlayerPrefsManager.leaderboardCarsMin + PlayerPrefsManager.leaderboardCarsIncrease, Field<int>(gameplay, "levelTraffic"));
		Engine.Run(6.5f);
		float left = ui.TimeLeft;
		for (int i = 1; i <= 10; i++) {
			// Each step puts the player 1 unit past checkpoint i, measured from z -1700.
			Player().transform.position = new Vector3(0f, 0f, -1700f + i * PlayerPrefsManager.leaderboardDistanceCheckpoint + 1f);
			Engine.Step();
		}
		// The ten checkpoints add ten time increments, less the ten frames that ran. Traffic has
		// reached its maximum.
		Assert.Equal(left + PlayerPrefsManager.leaderboardTimeIncrement[0] * 10 - 10 * Time.deltaTime, ui.TimeLeft, 3);
		Assert.Equal(PlayerPrefsManager.leaderboardCarsMax, Field<int>(gameplay, "levelTraffic"));
		GameObject[] checkpoints = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == "Checkpoint(Clone)").ToArray();
		Assert.Single(checkpoints);
		// Only the next checkpoint, number 11, is left in the scene.
		Assert.Equal(-1700f + 11 * PlayerPrefsManager.leaderboardDistanceCheckpoint, checkpoints[0].transform.position.z, 1);
	}

	internal static string[] Decorations() {
		// The entries are ordered by z and written as name@z with "(Clone)" removed, so the lists
		// can be compared directly.
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.StartsWith("Decoration_"))
			.OrderBy(g => g.transform.position.z).Select(g => g.name.Replace("(Clone)", "") + "@" + Mathf.RoundToInt(g.transform.position.z)).ToArray();
	}

	[Fact]
	public void RoadDecorationsFollowTheThemeListInOrderOrAtRandom() {
		SceneTransitionOptions options = StartRace(LevelMode.Race, LevelTheme.City_0, LevelTheme.City_1_I, LevelTheme.Bridge, LevelTheme.Tunnel, LevelTheme.Country_2_I);
		// The night option is set after the first load, so Race is loaded again to use it.
		options.levelDayTime = LevelDayTime.Night;
		Engine.LoadScene("Race");
		Engine.Step();
		// At the start the first two themes are laid, at -2792 and at 0, in their night and
		// inverted forms.
		Assert.Equal(new[] { "Decoration_City_Night_0@-2792", "Decoration_City_Night_1_Inverted@0" }, Decorations());
		string[] next = { "Decoration_Bridge@2792", "Decoration_Tunnel@5583", "Decoration_Country_2_Inverted@8375" };
		// Each time the player enters the next block, the next theme in the list appears ahead,
		// and two blocks stay in the scene.
		for (int i = 0; i < next.Length; i++) {
			Player().transform.position = new Vector3(0f, 0f, i * RaceScene.BlockLength + 2f);
			Engine.Step();
			Assert.Equal(next[i], Decorations()[1]);
			Assert.Equal(2, Decorations().Length);
		}

		// In a Leaderboard race, themes are picked at random from the list. Over 12 blocks both
		// Bridge and Tunnel appear, and no others.
		StartRace(LevelMode.Leaderboard, LevelTheme.Bridge, LevelTheme.Tunnel);
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < 12; i++) {
			Player().transform.position = new Vector3(0f, 0f, i * RaceScene.BlockLength + 2f);
			Engine.Step();
			seen.UnionWith(Decorations().Select(d => d.Split('@')[0]));
		}
		Assert.Equal(new[] { "Decoration_Bridge", "Decoration_Tunnel" }, seen.OrderBy(s => s).ToArray());
	}
}
