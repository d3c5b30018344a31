/*
 * Runs the level map scene. On load it shows ads, fills the money and star labels, sorts the
 * tagged level objects by levelIndex and hides every level after the first boss that has no stars.
 * After a race it counts down a stored turn counter and may open a boss dialog or a
 * money-for-rating offer. On the first Start in a process it also submits leaderboard times and
 * achievement calls. MapMenuInputScript calls SelectLevel as the camera passes a level, which
 * writes that level's settings, prize split, time tiers and opponent stats into the shared
 * SceneTransitionOptions; StartRace then loads the race scene.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MapMenuController : MonoBehaviour
{
	/// <summary>
	/// Static flags keep their values across scene loads in one process. Start reads comingFromRace
	/// and comingFromWin to choose the ad position and the post-race logic, then clears both.
	/// </summary>
	public static bool firstTimeAlreadyInitiated;
	/// <summary>
	/// While this is false, StartRace opens the controls dialog instead of starting, so the player
	/// has to press play a second time.
	/// </summary>
	public static bool firstRaceEverPlayed;
	public static bool comingFromRace;
	public static bool comingFromWin;
	
	public GameObject prefabDialogControlsFirstTime;
	public GameObject prefabCanvasBoss;
	public GameObject prefabCanvasLeaderboard;
	public GameObject prefabCanvasOfferRateForMoney;

	
	private MapMenuInputScript mapMenuInputScript;
	private MapMenuLevelDescription mapMenuLevelDescription;
	private SceneTransitionOptions sceneTransitionOptions;
	private PribevoEngine pribevoEngine;
	private Text playerMoneyText;
	private Text playerStarsText;

	/// <summary>
	/// PrepareMap fills this so that position i holds the level whose levelIndex is i, provided the
	/// indices run from 0 without gaps. The input script and LevelStars lookups both index it that
	/// way.
	/// </summary>
	private List<LevelObject> levelsScript = new List<LevelObject>();

	public List<LevelObject> LevelsScript {
		get {
			return levelsScript;
		}
		set {
			this.levelsScript = value;
		}
	}
	
	/// <summary>
	/// GameObject.Find matches exact names. If an object is missing, the GetComponent call on null
	/// throws here.
	/// </summary>
	void Awake()
	{
		Resources.UnloadUnusedAssets ();
		mapMenuInputScript = gameObject.GetComponent<MapMenuInputScript> ();

		sceneTransitionOptions = GameObject.Find ("GarageToRaceObject").GetComponent<SceneTransitionOptions> ();
		mapMenuLevelDescription = GameObject.Find ("LevelDescription").GetComponent<MapMenuLevelDescription> ();
		
		pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		
		playerMoneyText = GameObject.Find ("PlayerMoneyText").GetComponent<Text>();
		playerStarsText = GameObject.Find ("PlayerStarsText").GetComponent<Text>();
		
		pribevoEngine.ShowBanner (0);
	}

	void Start()
	{
		// comingFromWin is still set at this point because Start clears it later, so the
		// interstitial is reported as Win or Lose for the race just played.
		if(UIFinalManager.InterstitialCounter >= UIFinalManager.InterstitialCounterFlag)
		{
			UIFinalManager.InterstitialCounter = 0;

			if (comingFromWin) {
				pribevoEngine.ShowInterstitial(AnalyticsAdPosition.Win);
			}
			else{
				pribevoEngine.ShowInterstitial(AnalyticsAdPosition.Lose);
			}

		}

		// The format adds group separators and prints "0" for zero, e.g. 1234567 becomes
		// "1,234,567" under a culture that uses commas.
		playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
		playerStarsText.text = PlayerPrefsManager.PlayerStars.ToString();

		// PrepareMap has to run first, because SetStartingPosition indexes LevelsScript and the
		// camera limit depends on the LimitZPosition set there.
		PrepareMap ();

		mapMenuInputScript.SetStartingPosition ();

		if (PlayerPrefsManager.pribevoOfferTurnsCheckCounter <= 0) {
						// Random.Range with ints excludes its upper bound, so the +1 makes
						// pribevoOfferTurnsCheckMax reachable.
						PlayerPrefsManager.pribevoOfferTurnsCheckCounter = Random.Range (PlayerPrefsManager.pribevoOfferTurnsCheckMin, PlayerPrefsManager.pribevoOfferTurnsCheckMax + 1);
		}
		
		// The flags are cleared so that reloading the map without a race skips this branch.
		// Example: the counter is 1, it becomes 0 here, and the offer check below can then fire.
		if (comingFromRace) {
			comingFromRace = false;
			comingFromWin = false;
			
			// counter
			PlayerPrefsManager.pribevoOfferTurnsCheckCounter--;

			// The boss dialog fires once, the first time the level at index 3 has stars, and the
			// saved flag stops it repeating. When both could apply, it takes priority over the
			// offer. The counter stays at 0 or below, so the next Start reseeds it before counting
			// down again.
			if (!PlayerPrefsManager.tutorialDefeatedFirstBoss && PlayerPrefsManager.LevelStars[3] > 0) {

				PlayerPrefsManager.tutorialDefeatedFirstBoss = true;
				PlayerPrefsManager.SaveOptions();

				Instantiate (prefabCanvasBoss);
				
			} else if (PlayerPrefsManager.pribevoOfferTurnsCheckCounter <= 0) {
				PlayerPrefsManager.pribevoOfferTurnsCheckCounter = Random.Range (PlayerPrefsManager.pribevoOfferTurnsCheckMin, PlayerPrefsManager.pribevoOfferTurnsCheckMax + 1);
				
				// A missing key reads as 0, so the offer is shown until some other code stores a
				// different value.
				int rateGameAvailable = PlayerPrefs.GetInt ("RateGameAvailable", 0);
				
				if(rateGameAvailable == 0)
				{
					// The reward is stars times the multiplier, clamped to the min/max range. The
					// min check runs first, so the max wins if min exceeds max. Example: 40 stars
					// with a multiplier of 10 gives 400, which is raised to the minimum if that is
					// 500.
					int moneyEarned = (PlayerPrefsManager.PlayerStars * PlayerPrefsManager.videoMoneyMultiplier);
				
					if (moneyEarned < PlayerPrefsManager.videoMoneyMin) {
						moneyEarned = PlayerPrefsManager.videoMoneyMin;
					}
				
					if (moneyEarned > PlayerPrefsManager.videoMoneyMax) {
						moneyEarned = PlayerPrefsManager.videoMoneyMax;
					}

					// The amount is passed to the dialog through a static field before the prefab
					// is created.
					CanvasDialogDefault.MoneyForVideo = moneyEarned;

					Instantiate (prefabCanvasOfferRateForMoney);
				}
			}
		}
		
		// This is checked on every Start, so UnlockAchievement(10) is called again on each map
		// load once stars reach 276.
		if (PlayerPrefsManager.PlayerStars >= 276) {
			pribevoEngine.UnlockAchievement(10);
		}
		
		// Runs once per process, not on every return to the map.
		if (!firstTimeAlreadyInitiated) {
			UpdateLeaderboardScores ();
			UpdateAchievements();
			firstTimeAlreadyInitiated = true;
		}
	}
	
	private void UpdateAchievements ()
	{
		// Calls IncrementAchievement with a step of 0 for ids 0 through 10.
		for (int i = 0; i < 11; i++) {
			pribevoEngine.IncrementAchievement(i, 0);
		}
	}
	
	private void UpdateLeaderboardScores ()
	{
		// Each leaderboard id 0–11 reads the stored time of one fixed level index (6, 13, 19, 27,
		// 36, 44, 54, 64, 76, 87, 99, 108). ButtonLeaderboard uses the same table in reverse.
		// Times of 0 or less are not submitted.
		string timeString = string.Empty;
		long timeLong = 0;
		// "F2" without its decimal separator gives the time as whole hundredths, e.g. 83.47
		// gives "8347", which Convert.ToInt64 then parses as 8347.
		NumberFormatInfo provider = new NumberFormatInfo();

		for (int i = 0; i < 12; i++) {
			if(i == 0 && PlayerPrefsManager.LevelTime[6] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[6].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 1 && PlayerPrefsManager.LevelTime[13] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[13].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 2 && PlayerPrefsManager.LevelTime[19] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[19].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 3 && PlayerPrefsManager.LevelTime[27] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[27].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 4 && PlayerPrefsManager.LevelTime[36] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[36].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 5 && PlayerPrefsManager.LevelTime[44] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[44].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 6 && PlayerPrefsManager.LevelTime[54] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[54].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 7 && PlayerPrefsManager.LevelTime[64] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[64].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 8 && PlayerPrefsManager.LevelTime[76] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[76].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 9 && PlayerPrefsManager.LevelTime[87] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[87].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 10 && PlayerPrefsManager.LevelTime[99] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[99].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
			else if(i == 11 && PlayerPrefsManager.LevelTime[108] > 0)
			{
				timeString = PlayerPrefsManager.LevelTime[108].ToString("F2", provider);
				timeLong = Convert.ToInt64(timeString.Replace(provider.NumberDecimalSeparator, string.Empty));
				pribevoEngine.SubmitScore(timeLong, i);
			}
		}
	}
	
	/// <summary>
	/// Uses the same format as Start, for callers that change money while the map is open.
	/// </summary>
	public void UpdatePlayerMoney()
	{
		playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
	}

	public void ShowCanvasLeaderboard()
	{
		Instantiate (prefabCanvasLeaderboard);
	}
	
	/// <summary>
	/// Each pass of the outer loop finds the object whose levelIndex equals index. If an index has
	/// no object, nothing is added for it and later entries shift down. Entries are appended
	/// without clearing the list, so this relies on running once per scene load, which Start does.
	/// </summary>
	private void PrepareMap ()
	{
		GameObject[] goArray = GameObject.FindGameObjectsWithTag ("LevelObject");
		
		int index = 0;

		while (index < goArray.Length) {
			for (int i = 0; i < goArray.Length; i++) {
				LevelObject levelObject = goArray [i].GetComponent<LevelObject> ();

				if (levelObject.levelIndex == index) {
					LevelsScript.Add (levelObject);
					break;
				}
			}
			index++;
		}
		
		// The first boss with no stars stays visible and its Z becomes the camera's scroll limit.
		// Every later level is hidden. If there is no such boss, LimitZPosition keeps the
		// endZPosition set in the input script's Awake.
		bool disableRestOfLevels = false;
		
		for (int i = 0; i < LevelsScript.Count; i++) 
		{
			if(disableRestOfLevels)
			{
				LevelsScript[i].HideLevel();
			}
			else{
				if(LevelsScript[i].levelMode == LevelMode.Boss && PlayerPrefsManager.LevelStars[i] <= 0)
				{
					disableRestOfLevels = true;
					
					MapMenuInputScript.LimitZPosition = LevelsScript[i].gameObject.transform.position.z;
				}
			}
		}
	}
	
	public void StartRace ()
	{
		// A queued interstitial is cancelled so it does not appear as the race starts.
		pribevoEngine.CancelPendingInterstitial();
		
		if (!firstRaceEverPlayed) {
			firstRaceEverPlayed = true;
			
			Instantiate(prefabDialogControlsFirstTime);
		} else {
			PlayerPrefsManager.StartingRace ();
			
			// The analytic uses a 1-based level number, e.g. index 0 is sent as 1.
			PribevoEngineAnalytics.SendBehaviourGameAnalytic(AnalyticsBehaviourGame.LevelPlay, sceneTransitionOptions.levelIndex + 1);
			
			// This makes the next map Start run the post-race branch and place the camera after
			// the race.
			comingFromRace = true;
			comingFromWin = false;
			
			Application.LoadLevel ("LoadingRace");
		}
	}
	
	/// <summary>
	/// Writes everything the race scene needs into SceneTransitionOptions and then refreshes the
	/// description panel, which reads the lock statics set at the end.
	/// </summary>
	public void SelectLevel (LevelObject _levelObject)
	{
		PlayerPrefsManager.PlayerLevelIndex = _levelObject.levelIndex;
		
		sceneTransitionOptions.levelMode = _levelObject.levelMode;
		
		sceneTransitionOptions.levelIndex = _levelObject.levelIndex;
		sceneTransitionOptions.levelTheme = _levelObject.levelTheme;
		sceneTransitionOptions.levelDayTime = _levelObject.levelDayTime;
		sceneTransitionOptions.levelWeather = _levelObject.levelWeather;
		sceneTransitionOptions.levelTrafficWay = _levelObject.levelTrafficWay;
		sceneTransitionOptions.levelTraffic = _levelObject.levelTraffic;
		sceneTransitionOptions.levelTime = new int[3];
		sceneTransitionOptions.levelTime [0] = _levelObject.levelTime;
		// Tiers 1 and 2 scale the base time and are truncated. For example, 60 with a factor of
		// 1.2 gives 72.
		sceneTransitionOptions.levelTime [1] = (int)(_levelObject.levelTime * PlayerPrefsManager.percentageSecondTime);
		sceneTransitionOptions.levelTime [2] = (int)(_levelObject.levelTime * PlayerPrefsManager.percentageThirdTime);
		sceneTransitionOptions.levelDifficulty = _levelObject.levelDifficulty;
		sceneTransitionOptions.CarEnemyNitroDelay = _levelObject.enemyCarNitroDelay;
		
		if(_levelObject.levelMode == LevelMode.Race || _levelObject.levelMode == LevelMode.TimeTrial)
		{
			// Third and second place are truncated shares, and first place takes the remainder, so
			// the three always add up to levelReward. Example: 1000 with shares 0.2 and 0.3 gives
			// 500, 300 and 200.
			int thirdPlace = (int)(_levelObject.levelReward * PlayerPrefsManager.percentageThirdPlace);
			int secondPlace = (int)(_levelObject.levelReward * PlayerPrefsManager.percentageSecondPlace);
			int firstPlace = _levelObject.levelReward - thirdPlace - secondPlace;
			
			sceneTransitionOptions.levelReward = new int[3];
			sceneTransitionOptions.levelReward[0] = firstPlace;
			sceneTransitionOptions.levelReward[1] = secondPlace;
			sceneTransitionOptions.levelReward[2] = thirdPlace;
			
			// Stars already earned zero the prizes: 1 star zeros third place, 2 stars zero second
			// and third, and 3 stars zero all three. Any other count leaves the split unchanged.
			switch(PlayerPrefsManager.LevelStars[_levelObject.levelIndex])
			{
			case 0:
				break;
			case 1:
				sceneTransitionOptions.levelReward[2] = 0;
				break;
			case 2:
				sceneTransitionOptions.levelReward[1] = 0;
				sceneTransitionOptions.levelReward[2] = 0;
				break;
			case 3:
				sceneTransitionOptions.levelReward[0] = 0;
				sceneTransitionOptions.levelReward[1] = 0;
				sceneTransitionOptions.levelReward[2] = 0;
				break;
			}
		}
		else if(_levelObject.levelMode == LevelMode.Boss)
		{
			// A boss pays one prize, and it drops to 0 once the level has any stars.
			sceneTransitionOptions.levelReward = new int[1];
			sceneTransitionOptions.levelReward [0] = _levelObject.levelReward;
			
			if(PlayerPrefsManager.LevelStars[_levelObject.levelIndex] > 0)
			{
				sceneTransitionOptions.levelReward[0] = 0;
			}
		}
		
		// Copies one model/colour row per entry of enemyCarColor. CarModelColor and enemyCarModel
		// need at least that many entries.
		for (int i = 0; i < _levelObject.enemyCarColor.Length; i++) {
			sceneTransitionOptions.CarModelColor[i, 0] = _levelObject.enemyCarModel[i];
			sceneTransitionOptions.CarModelColor[i, 1] = _levelObject.enemyCarColor[i];
		}
			
		sceneTransitionOptions.AiDifficulty = _levelObject.enemyCarDifficulty;
		
		// Race fills stats for 4 opponents and Boss for 1. TimeTrial keeps whatever stats were
		// there before.
		if(_levelObject.levelMode == LevelMode.Race || _levelObject.levelMode == LevelMode.Boss)
		{
			int opponentCarsLength = 0;
			
			if(_levelObject.levelMode == LevelMode.Race)
			{
				opponentCarsLength = 4;
			}
			else if(_levelObject.levelMode == LevelMode.Boss)
			{
				opponentCarsLength = 1;
			}

			for (int i = 0; i < opponentCarsLength; i++) {
					// Each stat is the model's default plus AiDifficulty. Values outside (0, 1]
					// only print a warning and are kept as they are.
					sceneTransitionOptions.CarEnemyAcceleration [i] = StatsCars.carDefaultAcceleration [sceneTransitionOptions.CarModelColor [i, 0]] + sceneTransitionOptions.AiDifficulty;
					sceneTransitionOptions.CarEnemySpeed [i] = StatsCars.carDefaultSpeed [sceneTransitionOptions.CarModelColor [i, 0]] + sceneTransitionOptions.AiDifficulty;
					sceneTransitionOptions.CarEnemyArmor [i] = StatsCars.carDefaultArmor [sceneTransitionOptions.CarModelColor [i, 0]] + sceneTransitionOptions.AiDifficulty;
					sceneTransitionOptions.CarEnemyNitro [i] = StatsCars.carDefaultNitro [sceneTransitionOptions.CarModelColor [i, 0]] + sceneTransitionOptions.AiDifficulty;

					if ((sceneTransitionOptions.CarEnemyAcceleration [i] <= 0 || sceneTransitionOptions.CarEnemyAcceleration [i] > 1) || (sceneTransitionOptions.CarEnemySpeed [i] <= 0 || sceneTransitionOptions.CarEnemySpeed [i] > 1) || (sceneTransitionOptions.CarEnemyArmor [i] <= 0 || sceneTransitionOptions.CarEnemyArmor [i] > 1) || (sceneTransitionOptions.CarEnemyNitro [i] <= 0 || sceneTransitionOptions.CarEnemyNitro [i] > 1))
					print ("WARNING THERE IS A CAR WITH STATS VALUE LESS THAN 0 OR MORE THAN 1 - MapMenuController");
			}
			
			sceneTransitionOptions.CarEnemyNitroDelay = sceneTransitionOptions.CarEnemyNitroDelay;
		}
		
		// A level is locked only if it needs stars (levelStarsLocked above 0) and the player has
		// fewer than that.
		MapMenuLevelDescription.IsLevelLocked = false;
		
		MapMenuLevelDescription.StarsLevelLocked = _levelObject.levelStarsLocked;
		
		if (_levelObject.levelStarsLocked > 0) {
			if(_levelObject.levelStarsLocked > PlayerPrefsManager.PlayerStars)
			{
					MapMenuLevelDescription.IsLevelLocked = true;
			}
		}

		mapMenuLevelDescription.UpdateLevelDescription ();
	}
}
