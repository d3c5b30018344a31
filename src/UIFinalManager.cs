/*
 * Runs the end-of-level results screen for boss, race, time-trial and leaderboard levels. Awake
 * caches scene references and the star images, and it must run before SetResult, which takes the
 * outcome code and the level mode from SceneTransitionOptions. SetResult shows the matching panel,
 * works out a star count or a win/loss, saves stars, money and best results, and pays each reward
 * tier once. It then schedules StartAnimation, and after that Update moves the slider, lights the
 * stars and counts the already-saved money up on screen, using fields SetResult filled. Update
 * also polls the rewarded video that ButtonShowVideoReward starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIFinalManager : MonoBehaviour
{
	public DistanceControl distanceControl;
	/// <summary>
	/// Threshold for InterstitialCounter: ShowInterstitial shows an ad only once the counter
	/// reaches this value, and then resets the counter to 0.
	/// </summary>
	public static float InterstitialCounterFlag = 60f;
	public static float InterstitialTimeWait = 0.1f;

	/// <summary>
	/// Static flag set to false in Awake and to true as soon as SetResult runs, so other code can
	/// tell whether the results screen is up.
	/// </summary>
	public static bool IsShown = false;
	public static float InterstitialCounter = 0f;
	private bool isAnimating = false;

	/// <summary>
	/// Reward still left to count down, per star tier. Index 0 is the three-star total, 1 the
	/// two-star total and 2 the one-star amount. Each higher tier includes the lower ones, so the
	/// drain in Update subtracts from every tier that contains the one being paid.
	/// </summary>
	private int[] prizesCounter = new int[3];
	/// <summary>
	/// Snapshot of prizesCounter taken at the end of the mode branches. Update uses it to size each
	/// frame's money step, so the drain speed depends on the starting amount rather than on what is
	/// left.
	/// </summary>
	private int[] prizesCounterInitial = new int[3];
	/// <summary>
	/// On-screen money that counts up during the animation. It is taken from PlayerPrefsManager
	/// before SetResult adds the prize, so it starts at the old balance and ends at the saved one.
	/// </summary>
	private int playerMoney = 0;
	private int playerStarsInitial = 0;
	private int playerStars = 0;
	/// <summary>
	/// Stars earned this run (1 to 3), or -1 when nothing is earned. In boss mode only 3 (win) or
	/// -1 occurs.
	/// </summary>
	private int playerFinalPosition = 0;
	/// <summary>
	/// Star slots that are already lit, indexed like starsObject: 2 is the first star (slider
	/// 0.01), 1 the second (0.5) and 0 the third (1.0). Once a slot is set, Update never re-scales
	/// it or counts it again.
	/// </summary>
	private bool[] starAnimated = new bool[3];
	private GameObject[] starsObject = new GameObject[3];
	/// <summary>
	/// Child images per star object. Slot 0 has three images, slot 1 two and slot 2 one, and Update
	/// fades them together using the first image's red value as the shared level.
	/// </summary>
	private Image[] star0Sprite = new Image[3];
	private Image[] star1Sprite = new Image[2];
	private Image[] star2Sprite = new Image[1];
	/// <summary>
	/// Slider target for the animation. It starts at the value for the saved stars and moves up
	/// only when this run earns more.
	/// </summary>
	private float sliderFinalPosition = 0f;
	private float sliderInitialPosition = 0f;
	/// <summary>
	/// The race or time-trial slider chosen in SetResult that Update animates. It stays unset in
	/// the other modes, which never reach the slider code.
	/// </summary>
	private Slider sliderSelected;

	public GameObject gameController;	// game controller object, main object of the game, the other objects will be inside it


	private UIManager uiManager;		// handles every menu, ui thing inside the game
	public GameObject panelBoss;
	public GameObject panelTimeTrial;
	public GameObject panelLeaderboard;
	public GameObject panelRace;
	public GameObject canvasVideoError;
	private GamePlayController gameplayController;

	private Text playerMoneyText;
	private Text playerStarsText;
	private SceneTransitionOptions sceneTransitionOptions;
	private PribevoEngine pribevoEngine;

	public Text buttonVideoTextMoney;
	/// <summary>
	/// Amount offered for a rewarded video: the player's stars times videoMoneyMultiplier, clamped
	/// to [videoMoneyMin, videoMoneyMax].
	/// </summary>
	private int moneyForVideo;
	/// <summary>
	/// Set after a rewarded video has been started, so Update polls the engine each frame until it
	/// reports the video finished.
	/// </summary>
	private bool waitingVideoReward = false;

	[Header("BOSS")]
	public GameObject panelBoss_winObjectTextLose;
	public GameObject panelBoss_winObjectTextWin;
	public Text panelBoss_textReward;
	public Image panelBoss_imageLaurel;

	[Header("LEADERBOARD")]
	public GameObject panelLeaderboard_newHighscoreObject;
	public Text panelLeaderboard_textScore;
	public Text panelLeaderboard_textHighscore;

	[Header("RACE")]
	public GameObject panelRace_wastedObject;
	public Text panelRace_position;
	public Text panelRace_subPosition;
	public Text panelRace_textRewardFirst;
	public Text panelRace_textRewardSecond;
	public Text panelRace_textRewardThird;
	public Slider panelRace_slider;
	public GameObject panelRace_starFirstObject;
	public GameObject panelRace_starSecondObject;
	public GameObject panelRace_starThirdObject;

	[Header("TIME TRIAL")]
	public Text panelTimeTrial_textTime;
	public Text panelTimeTrial_textTimeFirst;
	public Text panelTimeTrial_textTimeSecond;
	public Text panelTimeTrial_textTimeThird;
	public Text panelTimeTrial_textRewardFirst;
	public Text panelTimeTrial_textRewardSecond;
	public Text panelTimeTrial_textRewardThird;
	public Slider panelTimeTrial_slider;
	public GameObject panelTimeTrial_starFirstObject;
	public GameObject panelTimeTrial_starSecondObject;
	public GameObject panelTimeTrial_starThirdObject;

	[Header("GENERAL STUFF")]
	public GameObject buttonsWon;
	public GameObject buttonsLost;
	public GameObject buttonsLeaderboard;
	public GameObject buttonVideoForMoney;

	/// <summary>
	/// Resolves the controller components and the named scene objects, then wires the star slots
	/// for race or time trial. Only those two modes fill the star image arrays, and they are the
	/// only modes whose code later reads them.
	/// </summary>
	void Awake()
	{
		UIFinalManager.IsShown = false;

		uiManager = gameController.GetComponent<UIManager>();
		gameplayController = gameController.GetComponent<GamePlayController>();
		sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
		pribevoEngine = GameObject.Find("PribevoEngine").GetComponent<PribevoEngine>();

		// GUI
		playerMoneyText = GameObject.Find("PlayerMoneyText").GetComponent<Text>();
		playerStarsText = GameObject.Find("PlayerStarsText").GetComponent<Text>();

		if (sceneTransitionOptions.levelMode == LevelMode.Race)
		{
			starsObject[0] = panelRace_starFirstObject;
			starsObject[1] = panelRace_starSecondObject;
			starsObject[2] = panelRace_starThirdObject;
		}
		else if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			starsObject[0] = panelTimeTrial_starFirstObject;
			starsObject[1] = panelTimeTrial_starSecondObject;
			starsObject[2] = panelTimeTrial_starThirdObject;
		}

		if (sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			// Each slot's images are looked up by the child names StarSprite0, StarSprite1 and so
			// on, so the prefab must have as many such children as the array length.
			for (int i = 0; i < star0Sprite.Length; i++)
			{
				star0Sprite[i] = starsObject[0].transform.FindChild("StarSprite" + i).GetComponent<Image>();
			}

			for (int i = 0; i < star1Sprite.Length; i++)
			{
				star1Sprite[i] = starsObject[1].transform.FindChild("StarSprite" + i).GetComponent<Image>();
			}

			for (int i = 0; i < star2Sprite.Length; i++)
			{
				star2Sprite[i] = starsObject[2].transform.FindChild("StarSprite" + i).GetComponent<Image>();
			}
		}
	}

	/// <summary>
	/// Builds the results screen for one finished level. From how the branches use it, _result is 0
	/// for a completed run, 1 for the "Wasted" outcome and 2 for "Time's Up". The order of steps
	/// matters: the display money is read before the prize is added, and levelReward tiers are
	/// zeroed once they are paid, so a later reward sum leaves them out.
	/// </summary>
	public void SetResult(int _result)
	{
		UIFinalManager.IsShown = true;

		// destroy world
		GamePlayController gameplayController = GameObject.Find("GameController").GetComponent<GamePlayController>();
		gameplayController.DestroyWorld();

		isAnimating = false;
		// -1 is the default, so any branch or case below that does not set a star count counts as
		// no reward.
		playerFinalPosition = -1;

		buttonsWon.SetActive(false);
		buttonsLost.SetActive(false);
		buttonsLeaderboard.SetActive(false);

		// player money and stars
		playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
		playerStarsText.text = PlayerPrefsManager.PlayerStars.ToString();

		// position is the index of the first -1 entry in SituationRaceFinished. It stays 0 when
		// there is no such entry or the mode is not race or boss.
		int position = 0;
		if (sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.Boss)
		{
			List<int> _listSituation = distanceControl.SituationRaceFinished;
			for (int i = 0; i < _listSituation.Count; i++)
			{
				if (_listSituation[i] == -1)
				{
					position = i;
					break;
				}
			}
		}

		// Boss levels pay a single reward, levelReward[0]. They are won only when position is 0
		// and _result is not 1; every other position keeps the -1 set above.
		if (sceneTransitionOptions.levelMode == LevelMode.Boss)
		{
			panelBoss.SetActive(true);

			prizesCounter[0] = sceneTransitionOptions.levelReward[0];
			panelBoss_textReward.text = "$" + prizesCounter[0].ToString("###,###,##0");

			if (position == 0)
			{
				playerFinalPosition = 3;
			}
			else if (position == 1)
			{
				playerFinalPosition = -1;
			}

			// _result 1 overrides even a first position, and the laurel is then dimmed to 30%
			// alpha.
			if (_result == 1 || playerFinalPosition == -1)
			{
				playerFinalPosition = -1;
				panelBoss_winObjectTextWin.SetActive(false);
				panelBoss_winObjectTextLose.SetActive(true);
				panelBoss_imageLaurel.color = new Color(1, 1, 1, 0.3f);
			}
			else
			{
				panelBoss_winObjectTextWin.SetActive(true);
				panelBoss_winObjectTextLose.SetActive(false);
				panelBoss_imageLaurel.color = new Color(1, 1, 1, 1);
			}
		}
		else if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			panelLeaderboard.SetActive(true);

			// The distance is stored in km. When the km/h setting is off, it is shown in miles
			// with the 0.621371 factor, e.g. 10.00 km shows as 6.21 mi.
			if (!PlayerPrefsManager.enableKMH)
				panelLeaderboard_textScore.text = (uiManager.ActualDistanceLeaderboard * 0.621371f).ToString("F2") + " mi";
			else
				panelLeaderboard_textScore.text = uiManager.ActualDistanceLeaderboard.ToString("F2") + " km";

			bool newHighscore = false;
			// For leaderboard levels LevelTime holds the best distance, so a larger value is a new
			// record and replaces it.
			if (uiManager.ActualDistanceLeaderboard > PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex])
			{
				newHighscore = true;
				PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex] = uiManager.ActualDistanceLeaderboard;
			}

			// new highscore
			if (newHighscore)
			{
				panelLeaderboard_newHighscoreObject.SetActive(true);
			}
			else
			{
				panelLeaderboard_newHighscoreObject.SetActive(false);
			}

			if (!PlayerPrefsManager.enableKMH)
				panelLeaderboard_textHighscore.text = (PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex] * 0.621371f).ToString("F2") + " mi";
			else
				panelLeaderboard_textHighscore.text = PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex].ToString("F2") + " km";
		}
		else if (sceneTransitionOptions.levelMode == LevelMode.Race)
		{
			panelRace.SetActive(true);
			sliderSelected = panelRace_slider;

			// Tier totals are cumulative. With rewards 500, 300 and 200 the labels read $1,000 for
			// first, $500 for second and $200 for third. Tiers already paid were zeroed in
			// levelReward and add 0.
			prizesCounter[0] = sceneTransitionOptions.levelReward[0] + sceneTransitionOptions.levelReward[1] + sceneTransitionOptions.levelReward[2];
			prizesCounter[1] = sceneTransitionOptions.levelReward[1] + sceneTransitionOptions.levelReward[2];
			prizesCounter[2] = sceneTransitionOptions.levelReward[2];
			panelRace_textRewardFirst.text = "$" + prizesCounter[0].ToString("###,###,##0");
			panelRace_textRewardSecond.text = "$" + prizesCounter[1].ToString("###,###,##0");
			panelRace_textRewardThird.text = "$" + prizesCounter[2].ToString("###,###,##0");

			panelRace_position.text = (position + 1).ToString();
			// Finishing place maps to stars: 1st gives 3, 2nd gives 2, 3rd gives 1. 4th, 5th and
			// any later place keep -1.
			switch (position)
			{
				case 0:
					panelRace_subPosition.text = "st";
					playerFinalPosition = 3;
					break;
				case 1:
					panelRace_subPosition.text = "nd";
					playerFinalPosition = 2;
					break;
				case 2:
					panelRace_subPosition.text = "rd";
					playerFinalPosition = 1;
					break;
				case 3:
					panelRace_subPosition.text = "th";
					playerFinalPosition = -1;
					break;
				case 4:
					panelRace_subPosition.text = "th";
					playerFinalPosition = -1;
					break;
			}

			// A "Wasted" result cancels whatever place was reached and blanks the place text.
			if (_result == 1)
			{
				playerFinalPosition = -1;
				panelRace_wastedObject.SetActive(true);

				panelRace_position.text = string.Empty;
				panelRace_subPosition.text = string.Empty;
			}
			else
			{
				panelRace_wastedObject.SetActive(false);
			}
		}
		else if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			panelTimeTrial.SetActive(true);
			sliderSelected = panelTimeTrial_slider;

			panelTimeTrial_textTimeFirst.text = uiManager.ConvertToTimeFormat(sceneTransitionOptions.levelTime[0]);
			panelTimeTrial_textTimeSecond.text = uiManager.ConvertToTimeFormat(sceneTransitionOptions.levelTime[1]);
			panelTimeTrial_textTimeThird.text = uiManager.ConvertToTimeFormat(sceneTransitionOptions.levelTime[2]);

			prizesCounter[0] = sceneTransitionOptions.levelReward[0] + sceneTransitionOptions.levelReward[1] + sceneTransitionOptions.levelReward[2];
			prizesCounter[1] = sceneTransitionOptions.levelReward[1] + sceneTransitionOptions.levelReward[2];
			prizesCounter[2] = sceneTransitionOptions.levelReward[2];
			panelTimeTrial_textRewardFirst.text = "$" + prizesCounter[0].ToString("###,###,##0");
			panelTimeTrial_textRewardSecond.text = "$" + prizesCounter[1].ToString("###,###,##0");
			panelTimeTrial_textRewardThird.text = "$" + prizesCounter[2].ToString("###,###,##0");

			// _result 1 and 2 both mean no stars. Only 0 shows the remaining time and grades it
			// against the levelTime thresholds.
			if (_result == 1)
			{
				panelTimeTrial_textTime.text = "Wasted!";
				playerFinalPosition = -1;
			}
			else if (_result == 2)
			{
				panelTimeTrial_textTime.text = "Time's Up!";
				playerFinalPosition = -1;
			}
			else if (_result == 0)
			{
				float _time = uiManager.TimeLeft;
				panelTimeTrial_textTime.text = uiManager.ConvertToTimeFormat(_time);

				// levelTime holds the thresholds for 3 and 2 stars. Anything slower, up to the third
				// time (where the trial runs out), still earns 1 star.
				if (_time < sceneTransitionOptions.levelTime[0])
				{
					playerFinalPosition = 3;
				}
				else if (_time < sceneTransitionOptions.levelTime[1])
				{
					playerFinalPosition = 2;
				}
				else
				{
					playerFinalPosition = 1;
				}
			}
		}

		// Taken after every branch so that the boss, race and time-trial counters are all
		// snapshotted. Leaderboard runs leave the counters as they were.
		prizesCounterInitial[0] = prizesCounter[0];
		prizesCounterInitial[1] = prizesCounter[1];
		prizesCounterInitial[2] = prizesCounter[2];

		// buttons
		if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			buttonsLeaderboard.SetActive(true);
		}
		else if (_result == 1 || _result == 2)
		{
			buttonsLost.SetActive(true);
		}
		else if (_result == 0)
		{
			// In boss mode a completed run can still be a loss (position other than 0), so the
			// button set follows playerFinalPosition.
			if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
			{
				buttonsWon.SetActive(true);
			}
			else if (sceneTransitionOptions.levelMode == LevelMode.Boss)
			{
				if (playerFinalPosition == -1)
				{
					buttonsLost.SetActive(true);
				}
				else
				{
					buttonsWon.SetActive(true);
				}
			}
			else
			{
				buttonsWon.SetActive(true);
			}
		}

		// Read before any prize is added below, so the counter animates from the old balance up to
		// the new one.
		playerMoney = PlayerPrefsManager.PlayerMoney;
		playerMoneyText.text = playerMoney.ToString("###,###,##0");

		// Only a finished trial that beats the stored time (0 when none) is kept.
		if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial && _result == 0 && (PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex] <= 0 || uiManager.TimeLeft < PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex]))
		{
			PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex] = uiManager.TimeLeft;
		}

		// slider values
		if (sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			// Stars already earned on this level are shown lit, scaled by 1.8 and marked animated
			// before the animation runs, so Update neither re-animates them nor adds them to the
			// star count again.
			Color _colorOn = new Color(1, 1, 1);

			switch (PlayerPrefsManager.LevelStars[sceneTransitionOptions.levelIndex])
			{
				case 0:
					sliderInitialPosition = 0;
					break;
				case 1:
					sliderInitialPosition = 0.01f;
					for (int i = 0; i < star2Sprite.Length; i++)
					{
						star2Sprite[i].color = _colorOn;
					}
					// Scale is multiplied on the current value, matching the 1.8 factor
					// AnimateStar tweens to, so pre-lit and newly lit stars end the same size.
					starsObject[2].transform.localScale = starsObject[2].transform.localScale * 1.8f;
					starAnimated[2] = true;
					break;
				case 2:
					sliderInitialPosition = 0.5f;
					for (int i = 0; i < star2Sprite.Length; i++)
					{
						star2Sprite[i].color = _colorOn;
					}
					starsObject[2].transform.localScale = starsObject[2].transform.localScale * 1.8f;
					starAnimated[2] = true;
					for (int i = 0; i < star1Sprite.Length; i++)
					{
						star1Sprite[i].color = _colorOn;
					}
					starsObject[1].transform.localScale = starsObject[1].transform.localScale * 1.8f;
					starAnimated[1] = true;
					break;
				case 3:
					sliderInitialPosition = 1;
					for (int i = 0; i < star2Sprite.Length; i++)
					{
						star2Sprite[i].color = _colorOn;
					}
					starsObject[2].transform.localScale = starsObject[2].transform.localScale * 1.8f;
					starAnimated[2] = true;
					for (int i = 0; i < star1Sprite.Length; i++)
					{
						star1Sprite[i].color = _colorOn;
					}
					starsObject[1].transform.localScale = starsObject[1].transform.localScale * 1.8f;
					starAnimated[1] = true;
					for (int i = 0; i < star0Sprite.Length; i++)
					{
						star0Sprite[i].color = _colorOn;
					}
					starsObject[0].transform.localScale = starsObject[0].transform.localScale * 1.8f;
					starAnimated[0] = true;
					break;
			}

			if (sceneTransitionOptions.levelMode == LevelMode.Race)
			{
				panelRace_slider.value = sliderInitialPosition;
			}
			else if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
			{
				panelTimeTrial_slider.value = sliderInitialPosition;
			}
			// Starts equal to the saved progress and is raised below only if this run beats it,
			// e.g. saved 1 star and now 3 stars moves 0.01 to 1.
			sliderFinalPosition = sliderInitialPosition;
		}
		// Star total before this run. Update adds one per newly crossed star threshold for
		// display.
		playerStarsInitial = PlayerPrefsManager.PlayerStars;
		playerStars = playerStarsInitial;

		// Time trial enters even on a loss, with -1, but the comparison below then fails, so
		// nothing is paid or saved.
		if ((sceneTransitionOptions.levelMode == LevelMode.Race && playerFinalPosition != -1) || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			// Pays only the tiers above the saved stars. Say saved is 1 (levelReward[2] already 0)
			// and the run earns 3: prizesCounter[0] is r0+r1, and that is added. Zeroing
			// levelReward keeps the same tier from being paid twice.
			if (PlayerPrefsManager.LevelStars[sceneTransitionOptions.levelIndex] < playerFinalPosition)
			{
				if (playerFinalPosition == 3)
				{
					PlayerPrefsManager.PlayerMoney += prizesCounter[0];
					sceneTransitionOptions.levelReward[0] = 0;
					sceneTransitionOptions.levelReward[1] = 0;
					sceneTransitionOptions.levelReward[2] = 0;
				}
				if (playerFinalPosition == 2)
				{
					PlayerPrefsManager.PlayerMoney += prizesCounter[1];
					sceneTransitionOptions.levelReward[1] = 0;
					sceneTransitionOptions.levelReward[2] = 0;
				}
				if (playerFinalPosition == 1)
				{
					PlayerPrefsManager.PlayerMoney += prizesCounter[2];
					sceneTransitionOptions.levelReward[2] = 0;
				}

				// Saves the new star count and sets the slider target to the threshold Update uses
				// for that star (0.01, 0.5 or 1).
				PlayerPrefsManager.LevelStars[sceneTransitionOptions.levelIndex] = playerFinalPosition;
				switch (playerFinalPosition)
				{
					case 1:
						sliderFinalPosition = 0.01f;
						break;
					case 2:
						sliderFinalPosition = 0.5f;
						break;
					case 3:
						sliderFinalPosition = 1;
						break;
				}
			}
		}
		else if (sceneTransitionOptions.levelMode == LevelMode.Boss && playerFinalPosition == 3 && PlayerPrefsManager.LevelStars[sceneTransitionOptions.levelIndex] < 1)
		{
			// A boss win is paid once: after the first win LevelStars is 1 and this branch is
			// skipped.
			PlayerPrefsManager.PlayerMoney += prizesCounter[0];
			sceneTransitionOptions.levelReward[0] = 0;
			PlayerPrefsManager.LevelStars[sceneTransitionOptions.levelIndex] = 1;
		}

		PlayerPrefsManager.FinishedRace();

		// The animation is delayed 1.5 seconds and scheduled only when there is a lit star to show
		// or a boss win. Runs with no stars, or leaderboard runs, stay static.
		if (((sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial) && sliderFinalPosition > 0) || (sceneTransitionOptions.levelMode == LevelMode.Boss && playerFinalPosition == 3))
		{
			Invoke("StartAnimation", 1.5f);
		}

		// we completed a Leaderboard level, send score
		if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			// "F2" without its decimal separator turns 12.34 into "1234". The score is sent as
			// an integer in hundredths of a km.
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			string scoreString = uiManager.ActualDistanceLeaderboard.ToString("F2", nfi);
			long scoreLong = Convert.ToInt64(scoreString.Replace(nfi.NumberDecimalSeparator, string.Empty));

			// Maps the level index to a leaderboard slot. Any index not listed submits to slot 0.
			int leaderboardIndex = 0;
			switch (sceneTransitionOptions.levelIndex)
			{
				case 6:
					leaderboardIndex = 0;
					break;
				case 13:
					leaderboardIndex = 1;
					break;
				case 19:
					leaderboardIndex = 2;
					break;
				case 27:
					leaderboardIndex = 3;
					break;
				case 36:
					leaderboardIndex = 4;
					break;
				case 44:
					leaderboardIndex = 5;
					break;
				case 54:
					leaderboardIndex = 6;
					break;
				case 64:
					leaderboardIndex = 7;
					break;
				case 76:
					leaderboardIndex = 8;
					break;
				case 87:
					leaderboardIndex = 9;
					break;
				case 99:
					leaderboardIndex = 10;
					break;
				case 108:
					leaderboardIndex = 11;
					break;
			}
			pribevoEngine.SubmitScore(scoreLong, leaderboardIndex);
		}

		// analytics
		if (sceneTransitionOptions.levelMode == LevelMode.Boss || sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
		{
			// MapMenuController.comingFromWin is also read by ShowInterstitial, so it must be set
			// here, before that Invoke fires.
			if (playerFinalPosition != -1)
			{
				PribevoEngineAnalytics.SendBehaviourGameAnalytic(AnalyticsBehaviourGame.LevelWin, sceneTransitionOptions.levelIndex + 1);
				MapMenuController.comingFromWin = true;
			}
			else
			{
				PribevoEngineAnalytics.SendBehaviourGameAnalytic(AnalyticsBehaviourGame.LevelLost, sceneTransitionOptions.levelIndex + 1);
				MapMenuController.comingFromWin = false;
			}
		}

		// games played increment
		pribevoEngine.IncrementAchievement(7, 1);
		if (sceneTransitionOptions.levelMode == LevelMode.Race)
		{
			pribevoEngine.UnlockAchievement(1);
		}
		if (sceneTransitionOptions.levelMode == LevelMode.Race && playerFinalPosition == 3)
		{
			pribevoEngine.UnlockAchievement(3);
		}
		if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			pribevoEngine.UnlockAchievement(2);
		}
		if (sceneTransitionOptions.levelMode == LevelMode.Boss && playerFinalPosition == 3)
		{
			pribevoEngine.UnlockAchievement(5);
		}
		if (sceneTransitionOptions.levelMode == LevelMode.Boss && playerFinalPosition == 3 && sceneTransitionOptions.levelIndex == 105)
		{
			pribevoEngine.UnlockAchievement(9);
		}
		if (_result == 1)
		{
			pribevoEngine.UnlockAchievement(4);
		}

		// Runs after InterstitialTimeWait seconds, after comingFromWin has been set above.
		Invoke("ShowInterstitial", InterstitialTimeWait);

		if (pribevoEngine.CheckVideoRewardAvailable())
		{
			if (PlayerPrefsManager.videosMoneyActual < PlayerPrefsManager.videosMoneyPerSession)
			{
				// calculate how much money
				moneyForVideo = PlayerPrefsManager.PlayerStars * PlayerPrefsManager.videoMoneyMultiplier;
				// Example: 12 stars with a multiplier of 50 gives 600; with a max of 500 the
				// button offers $500.
				if (moneyForVideo < PlayerPrefsManager.videoMoneyMin)
					moneyForVideo = PlayerPrefsManager.videoMoneyMin;
				if (moneyForVideo > PlayerPrefsManager.videoMoneyMax)
					moneyForVideo = PlayerPrefsManager.videoMoneyMax;

				buttonVideoTextMoney.text = "$" + moneyForVideo.ToString("###,###,##0");
				buttonVideoForMoney.SetActive(true);
				LeanTween.scale(buttonVideoForMoney, buttonVideoForMoney.transform.localScale * 1.1f, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
			}
			else
			{
				buttonVideoForMoney.SetActive(false);
			}
		}
		else
		{
			buttonVideoForMoney.SetActive(false);
		}
	}

	/// <summary>
	/// Called by Invoke from SetResult. Setting isAnimating is what starts the per-frame slider,
	/// star and money animation in Update.
	/// </summary>
	private void StartAnimation()
	{
		// In boss mode, star slot 2 only acts as the gate that lets the money drain start, and the
		// star count shows the saved boss star.
		if (sceneTransitionOptions.levelMode == LevelMode.Boss)
		{
			starAnimated[2] = true;
			playerStarsText.text = PlayerPrefsManager.PlayerStars.ToString();
		}
		isAnimating = true;
	}

	/// <summary>
	/// While animating, moves the slider, lights and fades stars, and counts prize money into the
	/// on-screen balance. The saved balance was already updated in SetResult, so this only changes
	/// the display. Every frame it also handles the rewarded-video state, whether or not the
	/// animation is running.
	/// </summary>
	void Update()
	{
		if (isAnimating)
		{
			if (sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
			{
				if (sliderSelected.value < sliderFinalPosition)
				{
					// The slider moves 0.35 per second, so 0 to 1 takes about 2.9 seconds. The
					// last step is clamped so it stops exactly on the target.
					float moveValue = 0.35f * Time.deltaTime;
					if (sliderSelected.value + moveValue > sliderFinalPosition)
					{
						sliderSelected.value = sliderFinalPosition;
					}
					else
					{
						sliderSelected.value += moveValue;
					}

					// Each threshold is checked once per frame and guarded by starAnimated, so a
					// star is counted and tweened only the first frame the slider passes it.
					if (!starAnimated[2] && sliderSelected.value >= 0.01f)
					{
						playerStars += 1;
						playerStarsText.text = playerStars.ToString();

						AnimateStar(2);
					}
					if (!starAnimated[1] && sliderSelected.value >= 0.5f)
					{
						playerStars += 1;
						playerStarsText.text = playerStars.ToString();

						AnimateStar(1);
					}
					if (!starAnimated[0] && sliderSelected.value >= 1f)
					{
						playerStars += 1;
						playerStarsText.text = playerStars.ToString();

						AnimateStar(0);
					}
				}

				// colors
				float faderStep = (Time.deltaTime * 1.25f);
				// Brightens all of a slot's images by 1.25 per second from their current grey
				// toward white, stopping at 1.
				if (starAnimated[0])
				{
					if (star0Sprite[0].color.r < 1f)
					{
						float fader = star0Sprite[0].color.r + faderStep;
						if (fader > 1) fader = 1;
						Color colorOn = new Color(fader, fader, fader);
						for (int i = 0; i < star0Sprite.Length; i++)
						{
							star0Sprite[i].color = colorOn;
						}
					}
				}

				if (starAnimated[1])
				{
					if (star1Sprite[0].color.r < 1f)
					{
						float fader = star1Sprite[0].color.r + faderStep;
						if (fader > 1) fader = 1;
						Color colorOn = new Color(fader, fader, fader);
						for (int i = 0; i < star1Sprite.Length; i++)
						{
							star1Sprite[i].color = colorOn;
						}
					}
				}

				if (starAnimated[2])
				{
					if (star2Sprite[0].color.r < 1f)
					{
						float fader = star2Sprite[0].color.r + faderStep;
						if (fader > 1) fader = 1;
						Color colorOn = new Color(fader, fader, fader);
						for (int i = 0; i < star2Sprite.Length; i++)
						{
							star2Sprite[i].color = colorOn;
						}
					}
				}
			}

			// money
			float moneyStep = 0.7f;

			// Drains tiers from the lowest up, paying a tier only once its star is lit and nothing
			// is left in the tier below. Drawing from a lower tier also lowers every higher
			// cumulative total.
			if (sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
			{
				if (prizesCounter[0] > 0)
				{
					if (starAnimated[2] && prizesCounter[2] > 0)
					{
						// Step is 70% of the tier's starting amount per second, at least 1 and at
						// most what is left. Example: 200 at 60 fps gives 200*0.7/60 ≈ 2.33, so 2
						// per frame.
						float iToAdd = (prizesCounterInitial[2] * moneyStep) * Time.deltaTime;
						int iToAddInt = (int)iToAdd;
						if (prizesCounter[2] < iToAddInt) iToAddInt = prizesCounter[2];
						if (iToAddInt < 1) iToAddInt = 1;

						prizesCounter[2] -= iToAddInt;
						prizesCounter[1] -= iToAddInt;
						prizesCounter[0] -= iToAddInt;

						playerMoney += iToAddInt;
					}
					else if (starAnimated[1] && prizesCounter[1] > 0)
					{
						float iToAdd = (prizesCounterInitial[1] * moneyStep) * Time.deltaTime;
						int iToAddInt = (int)iToAdd;
						if (prizesCounter[1] < iToAddInt) iToAddInt = prizesCounter[1];
						if (iToAddInt < 1) iToAddInt = 1;

						prizesCounter[1] -= iToAddInt;
						prizesCounter[0] -= iToAddInt;

						playerMoney += iToAddInt;
					}
					else if (starAnimated[0] && prizesCounter[0] > 0)
					{
						float iToAdd = (prizesCounterInitial[0] * moneyStep) * Time.deltaTime;
						int iToAddInt = (int)iToAdd;
						if (prizesCounter[0] < iToAddInt) iToAddInt = prizesCounter[0];
						if (iToAddInt < 1) iToAddInt = 1;

						prizesCounter[0] -= iToAddInt;

						playerMoney += iToAddInt;
					}

					if (sceneTransitionOptions.levelMode == LevelMode.Race)
					{
						panelRace_textRewardFirst.text = "$" + prizesCounter[0].ToString("###,###,##0");
						panelRace_textRewardSecond.text = "$" + prizesCounter[1].ToString("###,###,##0");
						panelRace_textRewardThird.text = "$" + prizesCounter[2].ToString("###,###,##0");
					}
					else if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial)
					{
						panelTimeTrial_textRewardFirst.text = "$" + prizesCounter[0].ToString("###,###,##0");
						panelTimeTrial_textRewardSecond.text = "$" + prizesCounter[1].ToString("###,###,##0");
						panelTimeTrial_textRewardThird.text = "$" + prizesCounter[2].ToString("###,###,##0");
					}
					playerMoneyText.text = playerMoney.ToString("###,###,##0");
				}
			}
			else if (sceneTransitionOptions.levelMode == LevelMode.Boss)
			{
				if (prizesCounter[0] > 0)
				{
					if (starAnimated[2])
					{
						// Here the amount is divided by moneyStep, so the boss reward drains in
						// about 0.7 seconds. Example: 1,000 gives about 1,428 per second, or 23
						// per frame at 60 fps.
						float iToAdd = (prizesCounterInitial[0] / moneyStep) * Time.deltaTime;
						int iToAddInt = (int)iToAdd;
						if (prizesCounter[0] < iToAddInt) iToAddInt = prizesCounter[0];
						if (iToAddInt < 1) iToAddInt = 1;

						prizesCounter[0] -= iToAddInt;

						playerMoney += iToAddInt;
					}

					panelBoss_textReward.text = "$" + prizesCounter[0].ToString("###,###,##0");
					playerMoneyText.text = playerMoney.ToString("###,###,##0");
				}
			}
		}

		// The reward is credited only when the engine reports the video completed. A video that
		// finishes without completing shows the error canvas instead.
		if (waitingVideoReward)
		{
			if (pribevoEngine.VideoRewardFinished())
			{
				waitingVideoReward = false;
				if (pribevoEngine.VideoRewardCompleted())
				{
					PlayerPrefsManager.PlayerMoney += moneyForVideo;
					PlayerPrefsManager.ReceivedMoney();
					UpdatePlayerMoney();
				}
				else
				{
					Instantiate(canvasVideoError);
				}
			}
		}
		else if (!buttonVideoForMoney.activeSelf && pribevoEngine.CheckVideoRewardAvailable() && PlayerPrefsManager.videosMoneyActual < PlayerPrefsManager.videosMoneyPerSession)
		{
			// Re-offers the video button once it is hidden, a video is available again and the
			// session cap has not been reached, using the same clamped amount as SetResult.
			moneyForVideo = PlayerPrefsManager.PlayerStars * PlayerPrefsManager.videoMoneyMultiplier;
			if (moneyForVideo < PlayerPrefsManager.videoMoneyMin)
				moneyForVideo = PlayerPrefsManager.videoMoneyMin;
			if (moneyForVideo > PlayerPrefsManager.videoMoneyMax)
				moneyForVideo = PlayerPrefsManager.videoMoneyMax;

			buttonVideoTextMoney.text = "$" + moneyForVideo.ToString("###,###,##0");
			buttonVideoForMoney.SetActive(true);
			LeanTween.scale(buttonVideoForMoney, buttonVideoForMoney.transform.localScale * 1.2f, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
		}
	}

	/// <summary>
	/// Marks the slot lit so Update stops checking its threshold, then tweens its size to 1.8 times
	/// the current scale with an elastic ease over half a second.
	/// </summary>
	private void AnimateStar(int starIndex)
	{
		starAnimated[starIndex] = true;

		RectTransform _rectTransform = starsObject[starIndex].GetComponent<RectTransform>();
		LeanTween.scale(starsObject[starIndex], _rectTransform.localScale * 1.8f, 0.5f).setEase(LeanTweenType.easeOutElastic);
	}

	/// <summary>
	/// When shown, the counter is reset to 0, so the next ad waits until InterstitialCounter again
	/// reaches InterstitialCounterFlag.
	/// </summary>
	private void ShowInterstitial()
	{
		if (InterstitialCounter >= InterstitialCounterFlag)
		{
			InterstitialCounter = 0f;
			// Set in SetResult on a win and cleared on a loss, so it picks the Win or Lose ad position.
			if (MapMenuController.comingFromWin)
				pribevoEngine.ShowInterstitial(AnalyticsAdPosition.Win);
			else
				pribevoEngine.ShowInterstitial(AnalyticsAdPosition.Lose);
		}
	}

	/// <summary>
	/// Button handler. It hides the button and starts the video, and Update then polls for the
	/// result. If no video is available, it shows the error canvas.
	/// </summary>
	public void ButtonShowVideoReward()
	{
		if (pribevoEngine.CheckVideoRewardAvailable())
		{
			buttonVideoForMoney.SetActive(false);
			// Counted when the video starts, not when it is rewarded, so unfinished videos also
			// use up the per-session allowance.
			PlayerPrefsManager.videosMoneyActual++;
			pribevoEngine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney);
			waitingVideoReward = true;
		}
		else
		{
			Instantiate(canvasVideoError);
		}
	}

	/// <summary>
	/// Resyncs the displayed balance with the saved one, e.g. after a video reward is credited.
	/// </summary>
	public void UpdatePlayerMoney()
	{
		playerMoney = PlayerPrefsManager.PlayerMoney;
		playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
	}
}
