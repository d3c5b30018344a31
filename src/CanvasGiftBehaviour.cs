using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift flow: the gift pulses, shrinks when tapped, then the money grows in and the close and
/// double buttons appear. Money is paid only when the window is closed.
/// </summary>
public class CanvasGiftBehaviour : MonoBehaviour {

// MARK: - Changeable Variables
	public GameObject dialogMovieError;
	public GameObject giftObject;
	public GameObject backgroundRays;
	public GameObject moneyObject;
	public GameObject buttonCloseObject;
	public GameObject buttonDuplicateObject;
	public Text moneyText;

	//Private Variables
	private bool isGivingGiftOrder;
	private bool duplicateGiftOrder;
	private bool waitingVideoReward;
	private int moneyReward;
	private RectTransform moneyTransform;
	private PribevoEngine pribevoEngine;

// MARK: - UNITY METHODS

	//Initializations
	void Awake()
	{
		pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		moneyTransform = moneyObject.GetComponent<RectTransform>();
		moneyObject.SetActive (false);
		buttonCloseObject.SetActive (false);
		buttonDuplicateObject.SetActive (false);
		giftObject.SetActive (true);

		//Calculates the reward depending on the stars
		moneyReward = PlayerPrefsManager.PlayerStars * PlayerPrefsManager.giftMoneyMultiplier;
		//Then check the limits
		if (moneyReward < PlayerPrefsManager.giftMoneyMin) {
			moneyReward = PlayerPrefsManager.giftMoneyMin;
		}
		// The max check runs last, so it wins if the minimum exceeds the maximum. E.g. 10 stars
		// times a multiplier of 100 gives 1000 before clamping.
		if (moneyReward > PlayerPrefsManager.giftMoneyMax) {
			moneyReward = PlayerPrefsManager.giftMoneyMax;
		}
		moneyText.text = "$" + moneyReward.ToString ("###,###,##0");
	}

	//Initializes shakes and transitions
	void Start ()
	{
		// The pulse loops until ButtonGift cancels it.
		LeanTween.scale (giftObject, new Vector3 (1.15f, 1.15f, 1.15f), 0.5f).setLoopPingPong();
		LeanTween.rotateAroundLocal (backgroundRays, Vector3.forward, 360f, 20f).setLoopClamp ();
	}
	
	//Checks the result of the video that duplicates the gift.
	void Update () {
		if (waitingVideoReward) {
			if (pribevoEngine.VideoRewardFinished()) {
				// The double offer is hidden after any finished video, so a failed video cannot be
				// retried.
				buttonDuplicateObject.SetActive (false);
				waitingVideoReward = false;
				if (pribevoEngine.VideoRewardCompleted ()) {
					duplicateGiftOrder = true;
					moneyText.text = "$" + (moneyReward*2).ToString ("###,###,##0");
				} else {
					//Player didn't watch the whole video
					Instantiate (dialogMovieError);
					duplicateGiftOrder = false;
				}
			}
		}
	}

	//----------------------------------

// MARK: - ASISSTING METHODS

	//Triggers the get money action
	public void ButtonGift()
	{
		// Ignores repeated taps so the disappear animation starts only once.
		if (!isGivingGiftOrder) {
			isGivingGiftOrder = true;
			// Stops the pulse so it does not fight the shrink tween.
			LeanTween.cancel (giftObject);
			MakeGiftDissapear ();
		}
	}

	//Triggers the duplicate gift action
	public void ButtonDuplicate()
	{
		// Allows at most one doubling, and no new video while one is pending.
		if (!duplicateGiftOrder && !waitingVideoReward) {
			if (pribevoEngine.CheckVideoRewardAvailable()) {
				waitingVideoReward = true;
				pribevoEngine.ShowVideoReward(AnalyticsAdPosition.VideoRewardGift);
			} else {
				Instantiate(dialogMovieError);
			}
		}
	}

	//Passes the "gift" to the player and closes the window
	public void ButtonClose()
	{
		// Closing is ignored while a video is pending, so payment waits until the result is known.
		if (!waitingVideoReward) {
			if (duplicateGiftOrder) {
				PribevoEngineAnalytics.SendBehaviourGameAnalytic (AnalyticsBehaviourGame.DoubleGift, 1);
				TimeStampManager.GiveGift (moneyReward * 2);
			} else {
				PribevoEngineAnalytics.SendBehaviourGameAnalytic (AnalyticsBehaviourGame.Gift, 1);
				TimeStampManager.GiveGift (moneyReward);
			}
			// GarageManager must exist in the scene.
			GarageScript gs = GameObject.Find ("GarageManager").GetComponent<GarageScript> ();
			gs.UpdatePlayerMoney ();
			Destroy (gameObject);
		}
	}

	//Scales the gift down to make it disappear
	private void MakeGiftDissapear()
	{
		//Animate the gift to shrink
		LeanTween.scale(giftObject, new Vector3 (0, 0, 0), 0.2f).setOnComplete(MakeMoneyAppear);
	}

	//Scales the money text up to make it appear
	private void MakeMoneyAppear()
	{
		//Hide gift and animate money to appear
		giftObject.SetActive(false);
		// Starts from zero scale so the tween grows the money from nothing.
		moneyTransform.localScale = Vector3.zero;
		moneyObject.SetActive (true);
		LeanTween.scale(moneyObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(MakeUIAppear).setEase (LeanTweenType.easeOutQuart);
	}

	//Make UI appear
	private void MakeUIAppear()
	{
		// The buttons appear only after the money has finished growing.
		buttonCloseObject.SetActive (true);
		buttonDuplicateObject.SetActive (true);
	}
}
