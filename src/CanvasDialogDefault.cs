using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One dialog prefab whose buttons act according to myDialogType. IsOpen is shared by every
/// instance, so opening any dialog sets it and closing any dialog clears it.
/// </summary>
public class CanvasDialogDefault : MonoBehaviour {

	// MARK: - Static Variables
	public static bool IsOpen;
	public static int MoneyForVideo;
	/// <summary>
	/// Fuel units added per completed video, capped at TimeStampManager.FuelMax.
	/// </summary>
	public static int FuelForVideo = 4;

	// MARK: - Changeable Variables
	//These are variables that can be modified from the Unity Editor (like changing aspects of the UI)
	public DialogType myDialogType;
	public Text textModifier;
	public GameObject dialogMovieError;

	// MARK: - Private Variables
	private bool waitingVideoReward;
	private int moneyForVideo;
	private PribevoEngine pribevoEngine;


// MARK: - Unity Methods

	void Awake()
	{
		IsOpen = true;

		//Initialize the values for reward, depending on the PlayerStars
		if (myDialogType == DialogType.MovieForMoney || myDialogType == DialogType.RateForMoney) {
			//First select the base reward depending on the money
			moneyForVideo = PlayerPrefsManager.PlayerStars * PlayerPrefsManager.videoMoneyMultiplier;

			//Then check the limits
			if (moneyForVideo < PlayerPrefsManager.videoMoneyMin) {
				moneyForVideo = PlayerPrefsManager.videoMoneyMin;
			}
			// The max check runs after the min check, so if the minimum exceeds the maximum, the
			// maximum wins.
			if (moneyForVideo > PlayerPrefsManager.videoMoneyMax) {
				moneyForVideo = PlayerPrefsManager.videoMoneyMax;
			}
			// Appends to the editor text, so the label must end where the amount goes. Group
			// separators follow the current culture, e.g. 1500 shows as 1,500 in English.
			textModifier.text += moneyForVideo.ToString("###,####,##0");
		}

		// Only these types look up the engine. For other types pribevoEngine stays null, which
		// Update tolerates because only the video methods set waitingVideoReward.
		if (myDialogType == DialogType.MovieForFuel || myDialogType == DialogType.MovieForMoney || myDialogType == DialogType.RateForMoney) {
			pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Polls every frame until the ad reports it has finished; the dialog stays open in the
		// meantime.
		if (waitingVideoReward) {
			if (pribevoEngine.VideoRewardFinished()) {
				// Cleared before paying so the reward is granted only once.
				waitingVideoReward = false;

				//Player watched the whole video
				if (pribevoEngine.VideoRewardCompleted()){
					if (myDialogType == DialogType.MovieForFuel) {
						TimeStampManager.PlayerFuel += FuelForVideo;
						if (TimeStampManager.PlayerFuel > TimeStampManager.FuelMax) {
							TimeStampManager.PlayerFuel = TimeStampManager.FuelMax;
						}
						// Saved after capping so stored fuel never exceeds FuelMax.
						TimeStampManager.SaveStatus ();
						CloseDialog ();
					} else if (myDialogType == DialogType.MovieForMoney) {
						PlayerPrefsManager.PlayerMoney += moneyForVideo;
						PlayerPrefsManager.ReceivedMoney ();
						// Refreshes whichever money display the current scene has: map first, then
						// garage, otherwise the race results screen, which must exist at that
						// point.
						GameObject objectController = GameObject.Find ("MapMenuController");
						if (objectController != null) {
							MapMenuController mapIntfc = objectController.GetComponent<MapMenuController> ();
							mapIntfc.UpdatePlayerMoney ();
						} else {
							objectController = GameObject.Find ("GarageManager");
							if (objectController != null) {
								GarageInputScript garageIntfc = objectController.GetComponent<GarageInputScript> ();
								garageIntfc.UpdatePlayerMoney ();
								GarageScript garageScript = objectController.GetComponent<GarageScript> ();
								garageScript.UpdateUpgradeButtonsStats ();
							} else {
								UIFinalManager UIFinished = GameObject.Find ("UIFinishedRace").GetComponent<UIFinalManager> ();
								UIFinished.UpdatePlayerMoney ();
							}
						}
						CloseDialog ();
					}

				}else {
					//Player didn't watch the whole video
					// Closed first, so the error dialog that opens next counts as open.
					CloseDialog ();
					Instantiate (dialogMovieError);
				}
			}
		}
	}


// MARK: - Assisting Methods

	//Button for affirmative action
	public void ButtonAffirmative()
	{
		// Types not listed here do nothing, and the dialog stays open.
		switch (myDialogType) {
			case DialogType.Default:
				CloseDialog ();
				break;
			case DialogType.Quit:
				QuitApp ();
				break;
			case DialogType.Restart:
				RestartRace ();
				break;
			case DialogType.Home:
				HomeRace ();
				break;
			case DialogType.ShareForCar:
				ShareForCar();
				break;
			case DialogType.MovieForFuel:
				MovieForFuel();
				break;
			case DialogType.MovieForMoney:
				MovieForMoney();
				break;
			case DialogType.TutorialFirstBoss:
				TutorialBoss ();
				break;
			case DialogType.RateForMoney:
				RateForMoney ();
				break;
		}
	}

	//Button for negative action
	public void ButtonNegative()
	{
		CloseDialog ();
	}

	//Closes the dialog
	private void CloseDialog()
	{
		// Clears the shared flag even if another dialog is still open.
		IsOpen = false;
		Destroy (gameObject);
	}

	//Execute exit
	private void QuitApp()
	{
		GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ().QuitApp ();
	}

	//Restarts race
	private void RestartRace()
	{
		//Hide banner
		PribevoEngine pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		pribevoEngine.HideBanner();
		IsOpen = false;
		// Restarting spends fuel; going home does not.
		TimeStampManager.ConsumeFuel ();
		// Restores normal time so the loaded scene does not start paused or slowed.
		Time.timeScale = 1f;
		Resources.UnloadUnusedAssets ();
		Application.LoadLevel ("Race");
	}

	//Goes home through the loading map scene
	private void HomeRace()
	{
		//Hide banner
		PribevoEngine pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		pribevoEngine.HideBanner();
		IsOpen = false;
		Time.timeScale = 1f;
		Resources.UnloadUnusedAssets ();
		Application.LoadLevel ("LoadingMap");
	}

	//Invite Friends through Facebook
	private void ShareForCar()
	{
		PribevoEngine pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		pribevoEngine.FacebookInviteFriends (false);
		CloseDialog ();
	}

	//Movie for Fuel
	private void MovieForFuel()
	{
		pribevoEngine.ShowVideoReward (AnalyticsAdPosition.VideoRewardFuel);
		waitingVideoReward = true;
	}

	//Optional movie for Money
	private void MovieForMoney()
	{
		// Counted when the video starts, whether or not it is completed.
		PlayerPrefsManager.videosMoneyActual++;
		pribevoEngine.ShowVideoReward (AnalyticsAdPosition.VideoRewardMoney);
		waitingVideoReward = true;
	}

	//Optional movie for double gift
	private void MovieForDoubleGift()
	{
		pribevoEngine.ShowVideoReward (AnalyticsAdPosition.VideoRewardMoney);
		waitingVideoReward = true;
	}

	private void TutorialBoss()
	{
		MapMenuController mapMenuController = GameObject.Find ("MapMenuController").GetComponent<MapMenuController> ();
		mapMenuController.ShowCanvasLeaderboard ();
		// Destroys the dialog without going through CloseDialog, so IsOpen keeps its value.
		Destroy (gameObject);
	}

	//Gives money to the player for taking the action of rating the game
	//And prevent future ratings
	private void RateForMoney()
	{
		// Money is paid as soon as the rating request is made; nothing checks that a rating was
		// actually left.
		pribevoEngine.RateApp ();

		//Give money to player
		PlayerPrefsManager.PlayerMoney += MoneyForVideo;
		PlayerPrefsManager.ReceivedMoney ();
		MapMenuController mapMenuController = GameObject.Find ("MapMenuController").GetComponent<MapMenuController> ();
		mapMenuController.UpdatePlayerMoney ();

		//Setting that the game was rated and the offer expires
		PlayerPrefs.SetInt ("RateGameAvailable", 1);

		CloseDialog ();
	}
}
