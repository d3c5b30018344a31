/*
 * Drives the race scene through the GameRun harness, mostly by starting the host in this process
 * from a prepared save and typing the route into the race plus each test's own commands. Each test
 * then checks two things: the text that typed show commands return, and the live Unity objects the
 * race left behind. Helpers poll in 0.1 s steps with Until, read named fields out of show text
 * with Line and Speed, and place traffic cars by hand with Traffic. A new Host call starts a fresh
 * run, so objects are looked up again after it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>
/// The race's jobs, typed into the game from its start (garage, play, map, play) with a prepared
/// save. What only the race's objects show (the cars' paint, steering, traffic, road, sprites) is
/// read from the host run in this process.
/// </summary>
public class RaceTests {

	/// <summary>From the start through the garage to the map (where the commands are typed), then play.</summary>
	static string[] Route(params string[] onMap) {
		// The play press and a one-second wait come after the map commands, so those commands run
		// on the map; Route("wait 45") leaves the map idle for 45 s before the race.
		return GameRun.ToMap.Concat(onMap).Concat(new[] { "press ButtonPlay", "wait 1" }).ToArray();
	}

	static string Save(string ints) {
		return GameRun.Saved(ints);
	}


	/// <summary>The route and commands typed into the host in this process (as after a restart of the game); the race's objects stay to be looked at.</summary>
	static string Host(string ints, string[] path, params string[] commands) {
		// The save is prepared before the host starts, then route and commands go in as one typed
		// batch whose whole output is returned.
		GameRun.StartHost(Save(ints));
		return Type(path.Concat(commands).ToArray());
	}

	/// <summary>Waits in tenths of a second until done, at most this long; whether it got done.</summary>
	static bool Until(Func<bool> done, float seconds) {
		// At most seconds*10 waits are typed (8 s allows 80); done is also called once more after
		// the loop, so callbacks with side effects such as assertions or deletions run an extra
		// time.
		for (int i = 0; i < seconds * 10f && !done(); i++) {
			Type("wait 0.1");
		}
		return done();
	}

	static string Line(string shown, string name) {
		// Only a field following a newline is found, so one on the very first line is missed; with
		// "...\nSpeed: 46\n..." and "Speed" the result is "46", and null when absent.
		string[] parts = shown.Split("\n" + name + ": ");
		return parts.Length < 2 ? null : parts[1].Split('\n')[0];
	}

	static int Speed(string shown) {
		// A missing Speed line gives null, and int.Parse then throws instead of yielding a number.
		return int.Parse(Line(shown, "Speed"));
	}

	static UIManager UI() {
		return GameObject.Find("GameController").GetComponent<UIManager>();
	}

	static GameObject Player() {
		return GameObject.Find("ObjectPlayer");
	}

	static T[] All<T>() where T : Component {
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	[Fact]
	public void TheLevelSetsTheCarsTheRivalsTheRoadAndTheGoal() {
		// Level 0: the player's paint comes straight from the transition options, and its speed is
		// the options' value passed to Lerp between the car's min and max stats.
		Host(Played, ToRace, "wait 4");
		SceneTransitionOptions options = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
		PlayerControl player = Player().GetComponent<PlayerControl>();
		Assert.Equal((Color)options.CarColor, Player().transform.Find("Bodywork/Body").GetComponent<Renderer>().sharedMaterial.GetColor("_Color"));
		Assert.Equal(Mathf.Lerp(player.StatsSpeedMin, player.StatsSpeedMax, options.CarSpeed), player.CarSpeed);
		// Exactly four rivals, ObjectAI_0 to ObjectAI_3: each is painted from the colour table at
		// CarModelColor[i,1], and its nitro wait falls 0.1 to 5 s after the shared delay.
		for (int i = 0; i < 4; i++) {
			GameObject rival = GameObject.Find("ObjectAI_" + i);
			AiControl control = rival.GetComponent<AiControl>();
			Vector3 paint = StatsCars.colorCodes[options.CarModelColor[i, 1]];
			Assert.Equal(new Color(paint.x, paint.y, paint.z, 1f), rival.transform.Find("Bodywork/Body").GetComponent<Renderer>().material.GetColor("_Color"));
			Assert.Equal(Mathf.Lerp(control.StatsSpeedMin, control.StatsSpeedMax, options.CarEnemySpeed[i]), control.CarSpeed);
			Assert.InRange(rival.GetComponent<AiController>().randomNitroWait, options.CarEnemyNitroDelay + 0.1f, options.CarEnemyNitroDelay + 5f);
		}
		Assert.Null(GameObject.Find("ObjectAI_4"));
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		Assert.Equal("RoadOneWay", gameplay.roadMaterial.mainTexture.name);
		// The checkpoint sits at -1700, plus one block length per theme beyond two, minus 1000;
		// five themes give -1700 + 3·BlockLength - 1000.
		Assert.Equal(-1700f + (options.levelTheme.Length - 2) * RaceScene.BlockLength - 1000f, GameObject.Find("Checkpoint(Clone)").transform.position.z, 2);

		// Level 3 is the boss race: the position reads out of 2, only ObjectAI_0 remains and the
		// road is two-way.
		string boss = Host(Played + ",\"PlayerLevelIndex\":3", ToRace, "wait 6", "show");
		Assert.Contains("/2\n", boss);
		Assert.Null(GameObject.Find("ObjectAI_1"));
		Assert.Equal("RoadTwoWay", GameObject.Find("GameController").GetComponent<GamePlayController>().roadMaterial.mainTexture.name);

		// Level 6 needs MapStars_3; it has no rivals, its clock starts at 00:25.00, and the
		// checkpoint is leaderboardDistanceCheckpoint past -1700 rather than placed after the
		// blocks.
		string leaderboard = Host(Played + ",\"MapStars_3\":1,\"PlayerLevelIndex\":6", ToRace, "wait 4", "show");
		Assert.Contains("Time: 00:25.00", leaderboard);
		Assert.Null(GameObject.Find("ObjectAI_0"));
		Assert.Equal(-1700f + PlayerPrefsManager.leaderboardDistanceCheckpoint, GameObject.Find("Checkpoint(Clone)").transform.position.z, 2);
	}

	[Fact]
	public void TheOpeningThenTheTutorialWithTimeStoppedThenTheCountdownHoldsTheCars() {
		// Shows fall at 0, 3, 5.5, 8, 15.5, 16.5 and 19 s. Skip(1) drops the output before the
		// first show, so shown[i] is show i: the opening, three tutorial prompts with the clock at
		// zero, then the countdown holding speed at 19 until GO.
		string[] shown = Race(Save("\"CarBo_0\":1,\"TutFirstRace\":1"), "show", "wait 3", "show", "wait 2.5", "show",
			"wait 2.5", "show", "wait 7.5", "show", "wait 1", "show", "wait 2.5", "show").Skip(1).ToArray();
		Assert.DoesNotContain("Speed:", shown[0]);
		Assert.Contains("TutorialTilt: Tilt the device to steer", shown[1]);
		Assert.Contains("TutorialAcceleration: Your car accelerates by itself", shown[2]);
		Assert.Contains("TutorialTiltNitro: Touch nitro for a boost", shown[3]);
		Assert.Contains("Time: 00:00.00", shown[3]);
		Assert.Contains("Countdown: 3", shown[4]);
		Assert.Contains("Countdown: 2", shown[5]);
		Assert.Contains("SpeedUnit: MPH", shown[4]);
		Assert.Equal(19, Speed(shown[4]));
		Assert.Equal(19, Speed(shown[5]));
		Assert.Contains("Countdown: GO!", shown[6]);
		Assert.True(Speed(shown[6]) > 19);
	}

	[Fact]
	public void TheCarSpeedsUpByItselfSteersBrakesFiresNitroAndTiltSteersWhenSet() {
		// Splitting on the echoed "> show" leaves the text before the first show at index 0, so
		// indexes 1 and 2 are two shows a second apart.
		string[] shown = Host(Played, ToRace, "wait 6.2", "show", "wait 1", "show").Split("> show");
		Assert.True(Speed(shown[2]) > Speed(shown[1]));
		PlayerControl car = Player().GetComponent<PlayerControl>();
		// The shown speed is ActualSpeedForward in hundreds, rounded: 4560 reads as 46.
		Assert.Equal(Mathf.RoundToInt(car.ActualSpeedForward / 100f), Speed(Type("show")));
		// Left held 0.4 s must pass x = -2; Right held twice as long must end over 2 units right
		// of that point.
		Type("hold Left", "wait 0.4", "release Left");
		float x = Player().transform.position.x;
		Assert.True(x < -2f);
		Type("hold Right", "wait 0.8", "release Right", "wait 0.5");
		Assert.True(Player().transform.position.x > x + 2f);

		float speed = car.ActualSpeedForward;
		// One second of braking must cost over 2000 speed units, light the flare to 0.45 and leave
		// wheel marks; releasing it restores 0.35.
		Type("hold Brake", "wait 1");
		Assert.True(car.ActualSpeedForward < speed - 2000f);
		Assert.Equal(0.45f, car.flareLeftBrake.brightness);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "WheelMark(Clone)");
		Type("release Brake");
		Assert.Equal(0.35f, car.flareLeftBrake.brightness);

		speed = car.ActualSpeedForward;
		// One second of nitro adds over 2500 units and drains the bar to 0.55–0.7; two seconds
		// after release, 0.1 has come back.
		Type("hold Nitro", "wait 1");
		Assert.True(car.ActualSpeedForward > speed + 2500f);
		float bar = UI().nitroBar.fillAmount;
		Assert.InRange(bar, 0.55f, 0.7f);
		Type("release Nitro", "wait 2");
		Assert.Equal(bar + 0.1f, UI().nitroBar.fillAmount, 2);

		AudioSource music = GameObject.Find("RaceMusic").GetComponent<AudioSource>(), motor = Player().transform.Find("EngineSfx").GetComponent<AudioSource>();
		Assert.True(music.isPlaying && motor.isPlaying);
		// Pause silences music and engine. Turning tilt on and resuming restarts them, and holding
		// Left then reports no such control.
		Type("press Pause");
		Assert.False(music.isPlaying || motor.isPlaying);
		string tilt = Type("press Options", "press OptionsTilt", "press OptionsAccept", "press Resume", "hold Left");
		Assert.True(music.isPlaying && motor.isPlaying);
		Assert.Contains("no control Left to hold", tilt);
		x = Player().transform.position.x;
		Type("tilt 0.6", "wait 0.5", "tilt 0");
		Assert.True(Player().transform.position.x > x + 2f);
	}

	/// <summary>A traffic car put on the road as GamePlayController does, on a rail of the one-way road at this x.</summary>
	static TrafficCarBehaviour Traffic(int kind, int rail, float x, float ahead) {
		// Spawns the car `ahead` units in front of the player at the given x, with the prefab's
		// rotation, then hands it the one-way rail positions and its rail; kind indexes
		// gameplay.trafficCars.
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		GameObject prefab = gameplay.trafficCars[kind];
		GameObject car = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0f, Player().transform.position.z + ahead), prefab.transform.rotation);
		TrafficCarBehaviour traffic = car.GetComponent<TrafficCarBehaviour>();
		traffic.LoadData(UI(), gameplay, Player(), gameplay.streetPositionsOneWay, rail, true);
		return traffic;
	}

	[Fact]
	public void TrafficComesAheadBothWaysGoesBehindIsKnockedKeepsItsDistanceAndChangesLanes() {
		// Level 1: each traffic car is recorded the first time it is seen, until eight distinct
		// cars or 8 s.
		Host(Played + ",\"PlayerLevelIndex\":1", ToRace, "wait 6.2");
		System.Collections.Generic.HashSet<TrafficCarBehaviour> seen = new System.Collections.Generic.HashSet<TrafficCarBehaviour>();
		Until(() => {
			float z = Player().transform.position.z;
			foreach (TrafficCarBehaviour car in All<TrafficCarBehaviour>()) {
				// No car may be over 230 behind the player, and a newly seen car must appear
				// 1150–1520 ahead.
				Assert.True(car.transform.position.z > z - 230f);
				if (seen.Add(car)) {
					Assert.InRange(car.transform.position.z - z, 1150f, 1520f);
				}
			}
			return seen.Count >= 8;
		}, 8f);
		// Cars left of centre face backwards (yaw about 180°), and cars right of it face forwards
		// (yaw about 0°).
		Assert.Contains(seen, car => car.transform.position.x < 0f && Mathf.Abs(car.transform.eulerAngles.y - 180f) < 1f);
		Assert.Contains(seen, car => car.transform.position.x > 0f && car.transform.eulerAngles.y < 1f);

		// A car 60 ahead in the player's lane must be hit within 2 s, leaving it with a Rigidbody,
		// its hidden colliders active and both turn lights on.
		TrafficCarBehaviour hit = Traffic(0, 2, Player().transform.position.x, 60f);
		Assert.True(Until(() => !hit.IsAlive, 2f));
		Assert.NotNull(hit.GetComponent<Rigidbody>());
		Assert.True(hit.hiddenColliders.activeSelf && hit.IsLeftTurnLightOn && hit.IsRightTurnLightOn);

		Type("hold Brake", "wait 4");
		Traffic(RacePrefabs.TrafficKinds - 1, 1, -9f, 110f);
		TrafficCarBehaviour follower = Traffic(0, 1, -9f, 60f);
		bool slowed = false;
		// slowed keeps its value across polls, so this passes once the follower has aimed below
		// its original speed at some point and is off rail 1.
		Assert.True(Until(() => (slowed |= follower.SpeedTarget < follower.SpeedOriginal) && follower.RailPosition != 1, 25f));
	}

	[Fact]
	public void TheRoadBlocksLeapAheadWithTheLevelsDecorationsInOrder() {
		// Nitro carries the player past z = 20. The block behind then jumps ahead: themes 0 and 1
		// at -2792 and 0 become themes 1 and 2 at 0 and 2792, and RoadBlock0 moves to BlockLength.
		Host(Played, ToRace, "wait 6.2", "hold Nitro");
		LevelTheme[] themes = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>().levelTheme;
		Func<int, string> decoration = i => "Decoration_" + themes[i].ToString().Replace("_I", "_Inverted") + "@";
		Assert.Equal(new[] { decoration(0) + "-2792", decoration(1) + "0" }, RaceRuleTests.Decorations());
		Until(() => Player().transform.position.z > 20f, 15f);
		Assert.Equal(new[] { decoration(1) + "0", decoration(2) + "2792" }, RaceRuleTests.Decorations());
		Assert.Equal(RaceScene.BlockLength, GameObject.Find("RoadBlock0").transform.position.z, 1);
	}

	[Fact]
	public void RivalsRaceSteerAndFireNitroWhileThePlaceSpritesAndBarFollow() {
		Host(Played, ToRace, "wait 6.2");
		DistanceControl distance = UI().distanceControl;
		// Over eighteen half-second steps, the screen must agree with CalculatePositions, where
		// the player is -1 and the rivals are 0–3.
		GameObject[] rivals = Enumerable.Range(0, 4).Select(i => GameObject.Find("ObjectAI_" + i)).ToArray();
		float[] lanes = rivals.Select(r => r.transform.position.x).ToArray();
		float start = rivals[0].transform.position.z, marker = -1f;
		bool steered = false, nitro = false;
		for (int step = 0; step < 18; step++) {
			string shown = Type("wait 0.5", "show");
			System.Collections.Generic.List<int> order = distance.CalculatePositions();
			Assert.Contains("Position: " + (order.IndexOf(-1) + 1) + "/5", shown);
			for (int i = 0; i < rivals.Length; i++) {
				SpriteRenderer place = rivals[i].transform.Find("PositionSprite").GetComponent<SpriteRenderer>();
				Assert.True(place.enabled);
				// A rival's sprite matches its place, so the second-placed rival shows
				// spritesPositions[1].
				Assert.Same(distance.spritesPositions[order.IndexOf(i)], place.sprite);
				steered |= Mathf.Abs(rivals[i].transform.position.x - lanes[i]) > 1f;
				nitro |= rivals[i].GetComponent<AiControl>().IsNitro;
			}
			// The player marker must move right every step; starting marker at -1 makes the first
			// step need only a value above -1.
			Assert.True(distance.playerRectTransform.anchoredPosition3D.x > marker);
			marker = distance.playerRectTransform.anchoredPosition3D.x;
		}
		Assert.True(steered, "steered");
		Assert.True(nitro, "nitro");
		Assert.True(rivals[0].transform.position.z > start + 1000f);
	}

	[Fact]
	public void HitsSlowTheCarAtSpeedInSlowMotionAndScrapingWastesIt() {
		// Upgraded car on level 6, with 45 s on the map first. Each poll removes all traffic,
		// telling the gameplay controller before destroying it, until speed passes 81% of
		// CarSpeed.
		Host(Played + ",\"CarUpSp_0\":3,\"CarUpAc_0\":3,\"MapStars_3\":1,\"PlayerLevelIndex\":6", Route("wait 45"),
			"wait 6.2", "hold Nitro");
		PlayerControl car = Player().GetComponent<PlayerControl>();
		SlowMotionCamera slowMotion = GameObject.FindWithTag("SlowMotionCamera").GetComponent<SlowMotionCamera>();
		GamePlayController gameplay = GameObject.Find("GameController").GetComponent<GamePlayController>();
		Assert.True(Until(() => {
			foreach (TrafficCarBehaviour clear in All<TrafficCarBehaviour>()) {
				gameplay.DeleteCar(clear.gameObject);
				UnityEngine.Object.DestroyImmediate(clear.gameObject);
			}
			return car.ActualSpeedForward > car.CarSpeed * 0.81f;
		}, 10f));
		Assert.Equal(1f, car.CarHealth);
		Traffic(0, 2, Player().transform.position.x, 60f);
		float speed = car.ActualSpeedForward;
		// After the hit, slow motion must begin within 1 s, with health below full, speed down
		// over 3% and timeScale below 1.
		Assert.True(Until(() => slowMotion.MakingSlowMotion, 1f));
		Assert.True(car.CarHealth < 1f && car.ActualSpeedForward < speed * 0.97f && Time.timeScale < 1f);

		// New level-0 run: Left held, then brake. Health falls until the bar is under a quarter
		// with smoke playing, then reaches zero with an explosion; Wasted shows between 4 and 9 s
		// later.
		Host(Played, ToRace, "wait 6.2", "hold Left", "wait 1.5", "hold Brake");
		car = Player().GetComponent<PlayerControl>();
		Assert.True(Until(() => UI().healthBar.fillAmount < 0.25f, 20f));
		Assert.True(car.smokeParticles.isPlaying);
		Assert.True(Until(() => car.CarHealth == 0f, 10f));
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.DoesNotContain("Wasted: Wasted!", Type("wait 4", "show"));
		Assert.Contains("Wasted: Wasted!", Type("wait 5", "show"));
	}

	[Fact]
	public void TheCameraButtonSwitchesTheViewAndTheChoiceIsKept() {
		string folder = Save(Played);
		Race(folder, "wait 6.2", "press Camera", "wait 1");
		Assert.Contains("\"PlayerCameraIndex\":0", GameRun.Saves(folder));
		// Replace works only if Played contains "PlayerKMH":1; the chase camera must then sit
		// exactly at the player plus offsetPosition[0].
		Host(Played.Replace("\"PlayerKMH\":1", "\"PlayerCameraIndex\":0"), ToRace, "wait 6.2");
		CameraBehaviour chase = UI().cameraObject.GetComponent<CameraBehaviour>();
		Assert.Equal(Player().transform.position + chase.offsetPosition[0], chase.transform.position);
	}

	[Fact]
	public void PauseStopsTimeOptionsApplyAtOnceHomeAndRestartAskFirst() {
		string folder = Save(Played);
		// shown[n] runs from the nth show up to the next one, so shown[2] also holds the reply to
		// the hold Left typed after it.
		string[] shown = Race(folder, "wait 7", "press Pause", "show", "wait 1", "show", "press Options", "press OptionsTilt", "press OptionsAccept",
			"press Resume", "hold Left", "wait 1", "show", "press Pause", "press Home", "show", "press HomeNo", "press Restart", "show", "press RestartYes",
			"wait 0.1", "show", "wait 3.5", "press Pause", "press Home", "press HomeYes", "show", "wait 1", "show");
		Assert.Contains("Admob: banner shown at 0", shown[0]);
		Assert.Contains("PauseText: PAUSE", shown[1]);
		Assert.Equal(Line(shown[1], "Time"), Line(shown[2], "Time"));
		Assert.Contains("no control Left to hold", shown[2]);
		Assert.NotEqual(Line(shown[2], "Time"), Line(shown[3], "Time"));
		// HomeNo keeps the race, RestartYes reloads it without the pause screen, and HomeYes
		// passes through LoadingMap to MapMenu.
		Assert.Contains("DialogHomeText: Leave the race and go back to the map?", shown[4]);
		Assert.Contains("DialogRestartText: Restart the race? It uses one fuel.", shown[5]);
		Assert.Contains("scene: Race", shown[6]);
		Assert.DoesNotContain("PauseText", shown[6]);
		Assert.Contains("scene: LoadingMap", shown[7]);
		Assert.Contains("scene: MapMenu", shown[8]);
		Assert.Contains("\"PlayerFuel\":4", GameRun.Saves(folder));
		Assert.Contains("\"PlayerGyro\":1", GameRun.Saves(folder));

		shown = Race(Save(Played + ",\"PlayerFuel\":1"), "wait 7", "press Pause", "press Restart", "show");
		Assert.Contains("DialogFuelText: Out of fuel. Watch a video for fuel?", shown[1]);
	}

	/// <summary>Every quarter second from GO on: the first show with the results, and the first with the time stopped.</summary>
	static string[] Shows(string folder, float seconds, params string[] start) {
		// Adds seconds*4 wait-and-show pairs (14 s gives 56); after Skip(1), index i is the show
		// (i+1)/4 s after the start commands.
		return Race(folder, start.Concat(Enumerable.Repeat(new[] { "wait 0.25", "show" }, (int)(seconds * 4)).SelectMany(c => c)).ToArray()).Skip(1).ToArray();
	}

	[Fact]
	public void TheFinishShowsTheResultsASecondLaterAndTheTimedModesEndOnTheirClocks() {
		const string Armoured = Played + ",\"CarUpAr_0\":3";
		string[] shown = Shows(Save(Armoured), 14f, "wait 6.2", "hold Nitro");
		int results = Array.FindIndex(shown, s => s.Contains("Place: "));
		// stopped is the first show whose Time repeats the previous one; the results must follow 2
		// to 5 shows later.
		int stopped = Enumerable.Range(1, shown.Length - 1).First(i => Line(shown[i], "Time") == Line(shown[i - 1], "Time"));
		Assert.InRange(results - stopped, 2, 5);

		shown = Shows(Save(Armoured + ",\"PlayerLevelIndex\":1"), 14f, "wait 6.2", "hold Nitro");
		results = Array.FindIndex(shown, s => s.Contains("TrialTime: "));
		// The time-trial clock counts up, and fixed-width mm:ss.ff text orders correctly under
		// CompareOrdinal; the trial time is the last clock value before the results.
		Assert.True(string.CompareOrdinal(Line(shown[8], "Time"), Line(shown[4], "Time")) > 0);
		Assert.Equal(Line(shown[results - 1], "Time"), Line(shown[results], "TrialTime"));

		shown = Shows(Save(Played + ",\"MapStars_3\":1,\"PlayerLevelIndex\":6"), 33f, "wait 6.2");
		results = Array.FindIndex(shown, s => s.Contains("Score: "));
		// Level 6's clock counts down, and the run ends with a distance score in km to two
		// decimals.
		Assert.True(string.CompareOrdinal(Line(shown[8], "Time"), Line(shown[4], "Time")) < 0);
		Assert.Matches("Score: [0-9]+\\.[0-9][0-9] km", shown[results]);
	}
}
