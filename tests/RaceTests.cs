using System;
using UnityEngine;
using Xunit;

/// <summary>The race jobs: a level's race driven from its opening to its end, in every mode.</summary>
public class RaceTests {

	/// <summary>
	/// In process, as the map leaves things: the kept engine objects from Splash, GarageToRaceObject
	/// filled as MapMenuController.SelectLevel fills it, then the Race scene.
	/// </summary>
	public static SceneTransitionOptions StartRace(LevelMode mode, bool tutorialSeen = true, int themes = 3, Action<SceneTransitionOptions> setup = null) {
		GameRun.FreshEngine();
		PlayerPrefs.SetInt("TutorialShownAlready", tutorialSeen ? 1 : 0);
		PlayerPrefsManager.enableGyro = false;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("Splash");
		GameObject garage = new GameObject("GarageToRaceObject");
		garage.tag = "SceneTransitionOptions";
		SceneTransitionOptions options = garage.AddComponent<SceneTransitionOptions>();
		for (int i = 0; i < StatsCars.colorCodes.Length; i++) {
			StatsCars.colorCodes[i] = new Vector3(i / 10f, 0.5f, 1f - i / 10f);
		}
		options.CarIndex = 0;
		options.CarColor = new Color32(200, 10, 10, 255);
		options.CarSpeed = StatsCars.GetCarSpeed(0);
		options.CarAcceleration = StatsCars.GetCarAcceleration(0);
		options.CarArmor = StatsCars.GetCarArmor(0);
		options.CarNitro = StatsCars.GetCarNitro(0);
		options.levelIndex = mode == LevelMode.Boss ? 3 : mode == LevelMode.Leaderboard ? 6 : mode == LevelMode.TimeTrial ? 1 : 0;
		options.levelMode = mode;
		options.levelTheme = new LevelTheme[themes];
		for (int i = 0; i < themes; i++) {
			options.levelTheme[i] = (LevelTheme)(3 + i % 5);
		}
		options.levelTrafficWay = LevelTrafficWay.TwoWay;
		options.levelTraffic = 12;
		options.levelTime = new int[] { 40, 43, 46 };
		options.levelReward = mode == LevelMode.Boss ? new int[] { 3000 } : new int[] { 500, 300, 200 };
		options.CarEnemyNitroDelay = 5f;
		for (int i = 0; i < 4; i++) {
			options.CarModelColor[i, 0] = i;
			options.CarModelColor[i, 1] = i + 2;
			options.CarEnemySpeed[i] = StatsCars.carDefaultSpeed[i];
			options.CarEnemyAcceleration[i] = StatsCars.carDefaultAcceleration[i];
			options.CarEnemyArmor[i] = StatsCars.carDefaultArmor[i];
			options.CarEnemyNitro[i] = StatsCars.carDefaultNitro[i];
		}
		if (setup != null) {
			setup(options);
		}
		Engine.LoadScene("Race");
		return options;
	}

	static string Texts() {
		System.IO.StringWriter w = new System.IO.StringWriter();
		System.IO.TextWriter old = Console.Out;
		Console.SetOut(w);
		Host.Show();
		Console.SetOut(old);
		return w.ToString();
	}

	static string ainitro() { string r = ""; foreach (AiControl a in UnityEngine.Object.FindObjectsOfType<AiControl>()) r += a.IsNitro ? "N" : a.ActualNitro.ToString("0.00") + ","; return r; }
	static void State(string label) {
		GameObject p = GameObject.Find("ObjectPlayer");
		string ai = "";
		for (int i = 0; i < 4; i++) { GameObject a = GameObject.Find("ObjectAI_" + i); ai += a == null ? "" : " " + a.transform.position.ToString(); }
		string deco = "";
		foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>()) if (g.name.StartsWith("Decoration")) deco += " " + g.name + "@" + g.transform.position.z;
		PlayerControl pc = p == null ? null : p.GetComponent<PlayerControl>();
		Console.Error.WriteLine(label + " p=" + (p == null ? "-" : p.transform.position.ToString() + " v=" + pc.ActualSpeedForward + " side=" + pc.ActualSpeedSide + " hp=" + pc.CarHealth + " brakeflare=" + pc.flareLeftBrake.brightness + " slow=" + GameObject.FindWithTag("SlowMotionCamera").GetComponent<SlowMotionCamera>().MakingSlowMotion + " fuel=" + TimeStampManager.PlayerFuel + " cam=" + PlayerPrefsManager.PlayerCameraIndex + " ainitro=" + ainitro()) + ai + " traffic=" + GameObject.FindGameObjectsWithTag("trafficCar").Length + deco + " ts=" + Time.timeScale + " | " + Texts().Replace("\n", " | "));
	}

	[Fact]
	public void Dev() {
		StartRace((LevelMode)int.Parse(Environment.GetEnvironmentVariable("RACE_MODE") ?? "0"), Environment.GetEnvironmentVariable("RACE_TUT") == null, 5, o => { if (Environment.GetEnvironmentVariable("RACE_FAST") != null) { o.CarSpeed = 1f; o.CarAcceleration = 1f; } });
		if (Environment.GetEnvironmentVariable("RACE_GYRO") != null) PlayerPrefsManager.enableGyro = true;
		if (Environment.GetEnvironmentVariable("RACE_FUEL") != null) TimeStampManager.PlayerFuel = 0;
		string cmds = Environment.GetEnvironmentVariable("RACE_CMDS") ?? "wait 7";
		foreach (string c in cmds.Split(';')) {
			Host.Command(c);
			State(c);
		}
	}
}
public class RaceDev2 {
	[Fact]
	public void Path() {
		string folder = GameRun.NewDataFolder();
		System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "PlayerPrefs.json"), Environment.GetEnvironmentVariable("RACE_SAVE") ?? "{\"ints\":{\"CarBo_0\":1,\"TutFirstRace\":1,\"TutorialShownAlready\":1,\"PlayerGyro\":0,\"PlayerKMH\":1},\"floats\":{}}");
		Environment.SetEnvironmentVariable("GAME_DATA", folder);
		PlayerPrefsManager.AlreadyLoaded = false;
		Host.Start();
		foreach (string c in (Environment.GetEnvironmentVariable("RACE_CMDS") ?? "wait 1;press ButtonGarage;wait 1;press ButtonPlay;wait 0.5;press ButtonPlay;wait 1").Split(';')) { Host.Command(c); Console.Error.WriteLine(c + " -> " + Application.loadedLevelName + " quit=" + Engine.HasQuit + " t=" + Time.time); }
		Host.Show();
		GameObject p = GameObject.Find("ObjectPlayer");
		Material m = p.transform.Find("Bodywork/Body").GetComponent<Renderer>().sharedMaterial;
		Console.Error.WriteLine("player color " + m.GetColor("_Color") + " cube " + m.GetFloat("x"));
		PlayerControl pc = p.GetComponent<PlayerControl>();
		Console.Error.WriteLine("player speed " + pc.CarSpeed + " armor " + pc.CarArmor);
		SceneTransitionOptions o = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
		Console.Error.WriteLine("opts car " + o.CarIndex + " color " + o.CarColor.r + "," + o.CarColor.g + "," + o.CarColor.b + " spd " + o.CarSpeed + " delay " + o.CarEnemyNitroDelay + " way " + o.levelTrafficWay + " themes " + string.Join(",", o.levelTheme));
		for (int i = 0; i < 4; i++) {
			GameObject a = GameObject.Find("ObjectAI_" + i);
			if (a == null) continue;
			Console.Error.WriteLine("ai " + i + " " + a.transform.Find("Bodywork/Body").GetComponent<Renderer>().material.GetColor("_Color") + " speed " + a.GetComponent<AiControl>().CarSpeed + " wait " + a.GetComponent<AiController>().randomNitroWait);
		}
		GamePlayController g = GameObject.Find("GameController").GetComponent<GamePlayController>();
		Console.Error.WriteLine("road " + g.roadMaterial.mainTexture.name + " checkpoint " + GameObject.Find("Checkpoint(Clone)").transform.position);
		Console.Error.WriteLine("colorcodes " + string.Join(" ", StatsCars.colorCodes));
	}
}
public class RaceDev3 {
	[Fact]
	public void Traffic() {
		RaceTests.StartRace(LevelMode.Race, true, 6);
		GamePlayController g = GameObject.Find("GameController").GetComponent<GamePlayController>();
		int maxHeavy = 0, changes = 0, braking = 0, crashed = 0, wrong = 0, right = 0; float minAhead = 9999, maxAhead = -9999;
		System.Collections.Generic.HashSet<TrafficCarBehaviour> seen = new System.Collections.Generic.HashSet<TrafficCarBehaviour>();
		System.Collections.Generic.Dictionary<TrafficCarBehaviour, int> rail = new System.Collections.Generic.Dictionary<TrafficCarBehaviour, int>();
		Engine.Run(7f);
		for (int f = 0; f < 30 * 30; f++) {
			Engine.Step();
			GameObject p = GameObject.Find("ObjectPlayer");
			if (p == null) break;
			if (f % 60 == 0) { Host.Command("release Nitro"); Host.Command(f % 120 == 0 ? "hold Right" : "hold Left"); }
			if (f % 60 == 20) { Host.Command("release Right"); Host.Command("release Left"); }
			int heavy = 0;
			foreach (TrafficCarBehaviour t in UnityEngine.Object.FindObjectsOfType<TrafficCarBehaviour>()) {
				if (t.isHeavyCar) heavy++;
				if (seen.Add(t)) { float d = t.transform.position.z - p.transform.position.z; minAhead = Math.Min(minAhead, d); maxAhead = Math.Max(maxAhead, d); if (t.transform.position.x < 0) wrong++; else right++; rail[t] = t.RailPosition; }
				if (rail[t] != t.RailPosition) { changes++; rail[t] = t.RailPosition; }
				if (t.IsBreaking) braking++;
				if (!t.IsAlive) crashed++;
			}
			maxHeavy = Math.Max(maxHeavy, heavy);
			if (f % 150 == 0) Console.Error.WriteLine("f=" + f + " z=" + p.transform.position.z + " x=" + p.transform.position.x + " traffic=" + GameObject.FindGameObjectsWithTag("trafficCar").Length + " heavy=" + heavy + "/" + g.actualHeavyTraffic + " hp=" + p.GetComponent<PlayerControl>().CarHealth + " place=" + GameObject.Find("Position").GetComponent<UnityEngine.UI.Text>().text);
		}
		Console.Error.WriteLine("seen=" + seen.Count + " maxHeavy=" + maxHeavy + " changes=" + changes + " braking=" + braking + " crashedframes=" + crashed + " wrong=" + wrong + " right=" + right + " ahead " + minAhead + ".." + maxAhead);
	}
}
