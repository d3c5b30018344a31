/*
 * Routes garage and main-menu UI input. Button handlers play a sound clip and then forward to
 * GarageScript, GarageTuningController, PaintObjectScript or PribevoEngine, or they spawn a dialog
 * prefab. Update handles Escape when no overlay is open. It shows and pulses the video-for-money
 * button whenever a rewarded video is available, and pays out once a requested video finishes.
 * waitingVideoReward links ButtonVideoForMoney to that payout check, and moneyForVideo holds the
 * amount to credit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageInputScript : MonoBehaviour {

	public GameObject buttonVideoForMoney;
	public Text buttonVideoTextMoney;

	public GameObject prefabCanvasVideoError;

	public Text playerMoneyText;

	public GameObject prefabFuelCanvas;
	public GameObject prefabGiftCanvas;
	public GameObject prefabDialogOptions;
	public GameObject prefabDialogQuit;
	public GameObject prefabDialogFacebookUnlock;
	public GameObject prefabDialogMovieForMoney;

	public Color buttonEnableColor;
	public Color buttonDisableColor;

	/// <summary>
	/// Set in Update when the button appears; the same value is shown on the button and later added
	/// to PlayerMoney.
	/// </summary>
	private int moneyForVideo;
	/// <summary>
	/// True from a video request until PribevoEngine reports it finished; while true, Escape is
	/// also ignored.
	/// </summary>
	private bool waitingVideoReward;

	private GarageScript garageScript;
	private GarageTuningController garageTuningController;
	private GarageSoundController garageSoundController;
	private PaintObjectScript paintObjectScript;

	private PribevoEngine pribevoEngine;

	void Awake () {
		garageScript = gameObject.GetComponent<GarageScript>();
		garageTuningController = gameObject.GetComponent<GarageTuningController>();
		garageSoundController = GameObject.Find("SoundController").GetComponent<GarageSoundController>();
		paintObjectScript = gameObject.GetComponent<PaintObjectScript>();
		pribevoEngine = GameObject.Find("PribevoEngine").GetComponent<PribevoEngine>();
		// Starts hidden, so Update's availability check is what first shows and animates the
		// button.
		buttonVideoForMoney.SetActive(false);
	}

	void Start () {
		
	}

	void Update () {

		// Escape does nothing while the options menu, a default dialog, a pending video or an
		// engine window is open; in the main menu it opens the quit dialog, elsewhere it returns
		// to the main menu.
		if ( !OptionsMenuController.IsOpen && !CanvasDialogDefault.IsOpen && !waitingVideoReward && !pribevoEngine.CheckWindowsOpen() ) {
			if ( Input.GetKeyDown(KeyCode.Escape) ) {
				if ( GarageScript.IsMainMenu ) {
					Instantiate(prefabDialogQuit);
				} else {
					MainMenu();
				}
				
			}
		}

		// Only runs while the button is hidden, so the amount and tween are set up once per
		// appearance rather than every frame; the reward is stars times the multiplier, clamped
		// into the min–max range.
		if ( !buttonVideoForMoney.activeSelf && pribevoEngine.CheckVideoRewardAvailable() ) {
			moneyForVideo = PlayerPrefsManager.PlayerStars * PlayerPrefsManager.videoMoneyMultiplier;
			if ( moneyForVideo < PlayerPrefsManager.videoMoneyMin ) { moneyForVideo = PlayerPrefsManager.videoMoneyMin; }
			if ( moneyForVideo > PlayerPrefsManager.videoMoneyMax ) { moneyForVideo = PlayerPrefsManager.videoMoneyMax; }
			// The format adds group separators and keeps at least one digit, so 0 shows "$0" and
			// 12500 shows "$12,500" with the culture's separator.
			buttonVideoTextMoney.text = "$" + moneyForVideo.ToString("###,###,##0");
			buttonVideoForMoney.SetActive(true);
			// Cancelling earlier tweens and resetting the scale to 1 keeps the scales from
			// compounding, so each appearance pulses between 1 and 1.2.
			LeanTween.cancel(buttonVideoForMoney);
			buttonVideoForMoney.GetComponent<RectTransform>().localScale = new Vector3(1.0f,1.0f,1.0f);
			LeanTween.scale(buttonVideoForMoney, buttonVideoForMoney.transform.localScale*1.2f, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
		}

		// A finished video always ends the wait; only a completed one credits money, then the
		// money text and the upgrade buttons are refreshed so affordability reflects the new
		// total.
		if ( waitingVideoReward && pribevoEngine.VideoRewardFinished() ) {
			waitingVideoReward = false;
			if ( pribevoEngine.VideoRewardCompleted() ) {
				PlayerPrefsManager.PlayerMoney += moneyForVideo;
				PlayerPrefsManager.ReceivedMoney();
				UpdatePlayerMoney();
				garageScript.UpdateUpgradeButtonsStats();
			} else {
				Instantiate(prefabCanvasVideoError);
			}
		}
		
	}


	public void ButtonGarage () {
		garageSoundController.PlayClip(8);
		garageScript.MakeTransitionToGarage();
	}


	public void ButtonOptions () {
		garageSoundController.PlayClip(8);
		Instantiate(prefabDialogOptions);
	}

	public void ButtonLeaderboards () {
		garageSoundController.PlayClip(8);
		pribevoEngine.ShowLeaderboard();
	}

	public void ButtonMore () {
		garageSoundController.PlayClip(8);
		pribevoEngine.OfferWall();
	}

	public void ButtonAchievements () {
		garageSoundController.PlayClip(8);
		pribevoEngine.ShowAchievement();
	}

	public void ButtonShareGeneral () {
		garageSoundController.PlayClip(8);
		pribevoEngine.ShareAllMedia();
	}

	public void ButtonShareFacebook () {
		garageSoundController.PlayClip(8);
		pribevoEngine.FacebookInviteFriends(true);
	}

	public void ButtonGift () {
		garageSoundController.PlayClip(8);
		if ( TimeStampManager.CheckTimeGift() ) {
			Instantiate(prefabGiftCanvas);
		}
	}

	/// <summary>
	/// Hides the button and counts the attempt before showing the video; Update shows the button
	/// again once another video is available.
	/// </summary>
	public void ButtonVideoForMoney () {
		if ( pribevoEngine.CheckVideoRewardAvailable() ) {
			buttonVideoForMoney.SetActive(false);
			PlayerPrefsManager.videosMoneyActual++;
			pribevoEngine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney);
			waitingVideoReward = true;
		} else {
			Instantiate(prefabCanvasVideoError);
		}
	}



	public void UpdatePlayerMoney () {
		playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
	}

	public void MainMenu () {
		garageSoundController.PlayClip(1);
		garageScript.MakeTransitionToMainMenu();
    }

	public void NextCar () {
		// At the last car nothing changes and a different clip plays; otherwise the color and
		// tuning selections are cleared before switching cars.
		if ( garageScript.CarSelected < garageScript.carCylinders.Length-1 ) {
			garageSoundController.PlayClip(8);
			paintObjectScript.UnselectColorItem();
			garageTuningController.UnselectTuningItem();
			garageScript.SelectNextCar();
		} else {
			garageSoundController.PlayClip(1);
		}
	}

	public void PreviousCar () {
		// Mirrors NextCar at the first car.
		if ( garageScript.CarSelected > 0 ) {
			garageSoundController.PlayClip(8);
			paintObjectScript.UnselectColorItem();
			garageTuningController.UnselectTuningItem();
			garageScript.SelectPreviousCar();
		} else {
			garageSoundController.PlayClip(1);
		}
	}


	public void UpgradeStats () {
		// Without enough money the video-for-money dialog opens instead of upgrading.
		if ( garageTuningController.EnoughMoney ) {
			garageSoundController.PlayClip(10);
			garageScript.UpgradeStats(garageTuningController.TuningButtonIndex);
		} else {
			garageSoundController.PlayClip(1);
			Instantiate(prefabDialogMovieForMoney);
		}
	}

	public void BuyColor () {
		garageSoundController.PlayClip(10);
		garageScript.BuyColor();
	}

	public void LoadMap () {
		garageSoundController.PlayClip(2);
		garageScript.LoadMap();
        Application.LoadLevel("MapMenu");
	}

	public void LeaderboardButton () {
		garageSoundController.PlayClip(2);
		garageScript.LoadMap();

		// Each car index from 0 to 11 sets a fixed PlayerLevelIndex before the map loads; any
		// other index leaves the stored level as it was.
		switch ( garageScript.CarSelected ) {
			case 0:
				PlayerPrefsManager.PlayerLevelIndex = 6;
				break;
			case 1:
				PlayerPrefsManager.PlayerLevelIndex = 13;
				break;
			case 2:
				PlayerPrefsManager.PlayerLevelIndex = 19;
				break;
			case 3:
				PlayerPrefsManager.PlayerLevelIndex = 27;
				break;
			case 4:
				PlayerPrefsManager.PlayerLevelIndex = 36;
				break;
			case 5:
				PlayerPrefsManager.PlayerLevelIndex = 44;
				break;
			case 6:
				PlayerPrefsManager.PlayerLevelIndex = 54;
				break;
			case 7:
				PlayerPrefsManager.PlayerLevelIndex = 64;
				break;
			case 8:
				PlayerPrefsManager.PlayerLevelIndex = 76;
				break;
			case 9:
				PlayerPrefsManager.PlayerLevelIndex = 87;
				break;
			case 10:
				PlayerPrefsManager.PlayerLevelIndex = 99;
				break;
			case 11:
				PlayerPrefsManager.PlayerLevelIndex = 108;
				break;
			default:
			    break;
		}

		Application.LoadLevel("MapMenu");
	}

	public void TuningButton () {
		garageSoundController.PlayClip(4);
		garageTuningController.TurnPlatform();	
	}

	public void BuyCar () {
		// The price is looked up by the selected car index; falling short opens the same dialog as
		// UpgradeStats.
		if ( PlayerPrefsManager.PlayerMoney >= StatsCars.carPrice[garageScript.CarSelected] ) {
			garageSoundController.PlayClip(10);
			garageScript.BuyCar();
		} else {
			garageSoundController.PlayClip(1);
			Instantiate(prefabDialogMovieForMoney);
		}	
	}

	public void FacebookUnlockButton () {
		Instantiate(prefabDialogFacebookUnlock);
	}
	
}
