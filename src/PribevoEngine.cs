/*
 * Central facade of the engine, on a persistent GameObject named PribevoEngine alongside the
 * Facebook, ads, social, Google Play Games and complement components. Awake keeps only one such
 * object, copies inspector settings into statics that other classes read (debug logging, package
 * id, offer wall URL, analytics switch) and starts Facebook. Start initializes Google Play Games
 * after the components' Awake has sized their data. Public methods mostly forward to those
 * components, adding analytics events, store URLs and prefab windows.
 */
using System.Collections.Generic;
using UnityEngine;

public class PribevoEngine : MonoBehaviour {

	public static bool IsTesting = false;
	public static bool isAnalytics = false;
	public static string PackageId;
	public static bool RatedApp = false;
	public static string OfferwallURL;

	private FacebookMainScript facebookMainScript;
	private PribevoEngineComplement pribevoEngineComplement;
	private PribevoEngineSocial pribevoEngineSocial;
	private PribevoEngineAds pribevoEngineAds;
	private PribevoEngineGooglePlayGames pribevoEngineGooglePlayGames;

	public string packageId = "com.example.unity";
	public string companyId = "Sample Studio";
	public string facebookPage = "https://www.facebook.com/SampleStudio";
	public string offerwallURL = "http://offers.example/ow.aspx?uid=1";
	public bool underTesting = false;
	public bool facebookEnabled = true;
	public bool facebookLoginAtStart = false;
	public string facebookShareTitle = "Awesome title";
	public string facebookShareText = "Come play this great game!";
	public string shareTextTitle = "Awesome title";
	public string shareTextBody = "Come play this great game!";
	public bool enableAnalytics = false;

	private void Awake() {
		List<GameObject> engineObjects = new List<GameObject>();
		// The search counts this object too, so a count above one means an engine already
		// persists, and this copy removes itself.
		foreach (GameObject a in FindObjectsOfType(typeof(GameObject))) {
			if (a.name == "PribevoEngine") {
				engineObjects.Add(a);
			}
		}
		if (engineObjects.Count > 1) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			IsTesting = underTesting;
			PackageId = packageId;
			OfferwallURL = offerwallURL;
			isAnalytics = enableAnalytics;
			facebookMainScript = gameObject.GetComponent<FacebookMainScript>();
			pribevoEngineComplement = gameObject.GetComponent<PribevoEngineComplement>();
			pribevoEngineSocial = gameObject.GetComponent<PribevoEngineSocial>();
			pribevoEngineAds = gameObject.GetComponent<PribevoEngineAds>();
			pribevoEngineGooglePlayGames = gameObject.GetComponent<PribevoEngineGooglePlayGames>();
			if (facebookEnabled) {
				facebookMainScript.InitializeFacebookEngine();
			} else {
				facebookLoginAtStart = false;
			}
			// RatedApp is true for any nonzero stored value; RateWindow then stops showing its
			// prompt.
			if (PlayerPrefs.GetInt("PribevoEngine_Rated", 0) == 0) {
				RatedApp = false;
			} else {
				RatedApp = true;
			}
		}
	}
	private void Start() {
		pribevoEngineGooglePlayGames.Initialize();
	}
	public void QuitApp() {
		// Does nothing while an offer or rate window is open. Otherwise it drops a pending
		// interstitial before the ads component quits.
		if (!CheckWindowsOpen()) {
			CancelPendingInterstitial();
			pribevoEngineAds.QuitApp();
		}
	}
	public void ShowBanner(int _bannerPosition) {
		pribevoEngineAds.ShowBanner(_bannerPosition);
	}
	public void CancelBanner() {
		pribevoEngineAds.CancelBanner();
	}
	public void HideBanner() {
		pribevoEngineAds.HideBanner();
	}
	public void ShowInterstitial(AnalyticsAdPosition _flowPosition) {
		pribevoEngineAds.ShowInterstitial(_flowPosition);
	}
	public void CancelPendingInterstitial() {
		pribevoEngineAds.CancelPendingInterstitial();
	}
	public void ShowVideoReward(AnalyticsAdPosition _flowPosition) {
		pribevoEngineAds.ShowVideoReward(_flowPosition);
	}
	public bool CheckVideoRewardAvailable() {
		return pribevoEngineAds.CheckVideoRewardAvailable();
	}
	public bool VideoRewardFinished() {
		bool hasFinished = false;
		// Any status other than Showing counts as finished, failures included.
		// VideoRewardCompleted is the check that is true only for status Finished.
		if (PribevoEngineAds.VideoRewardStatus != VideoRewardResult.Showing) {
			hasFinished = true;
		}
		return hasFinished;
	}
	public bool VideoRewardCompleted() {
		bool hasCompleted = false;
		if (PribevoEngineAds.VideoRewardStatus == VideoRewardResult.Finished) {
			hasCompleted = true;
		}
		return hasCompleted;
	}
	public void OfferWall() {
		// The window is a UI prefab, so an EventSystem is created first if the scene lacks one.
		CheckEventSystemPresent();
		Instantiate(pribevoEngineComplement.prefabOfferWall);
		PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.OfferWall);
	}
	public void MoreGames() {
		PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.MoreGames);
		string myApp = "market://search?q=pub:" + companyId;
		Application.OpenURL(myApp);
	}
	public void FacebookInviteFriends(bool _isMainMenu) {
		if (_isMainMenu) {
			PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.FacebookInviteMain);
		} else {
			PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.FacebookInviteCar);
		}
		if (facebookEnabled) {
			// Must be set before InviteFriends, because the Facebook result callback reads it to
			// pick the analytics item and the unlock call.
			facebookMainScript.IsMainMenuInvite = _isMainMenu;
			facebookMainScript.InviteFriends(facebookShareTitle, facebookShareText);
		} else {
			PostDebug("Facebook engine not selected to initialize, check PribevoEngine editor options");
		}
	}
	public void FacebookLogin() {
		if (facebookEnabled) {
			facebookMainScript.Login();
		} else {
			PostDebug("Facebook engine not selected to initialize, check PribevoEngine editor options");
		}
	}
	public void FacebookPage() {
		PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.FacebookPage);
		Application.OpenURL(facebookPage);
	}
	public void ShareAllMedia() {
		PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.ShareAllMedia);
		pribevoEngineSocial.ShareAllMedia(shareTextTitle, shareTextBody);
	}
	public void RateWindow() {
		// Shows the like window prefab only when the app is not marked rated and a network route
		// exists.
		if (!RatedApp && CheckInternetAvailable()) {
			CheckEventSystemPresent();
			Instantiate(pribevoEngineComplement.prefabLikeWindow);
		}
	}
	public void RateApp() {
		PribevoEngineAnalytics.SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem.RateApp);
		string myApp = "market://details?id=" + packageId;
		Application.OpenURL(myApp);
	}
	public void SubmitScore(long _score, int _leaderboardIndex) {
		pribevoEngineGooglePlayGames.SubmitToLeaderboard(_score, _leaderboardIndex);
	}
	public void ShowLeaderboard() {
		pribevoEngineGooglePlayGames.ShowLeaderboard();
	}
	public void ShowLeaderboard(int _leaderboardIndex) {
		pribevoEngineGooglePlayGames.ShowLeaderboard(_leaderboardIndex);
	}
	public void ShowAchievement() {
		pribevoEngineGooglePlayGames.ShowAchievement();
	}
	public void UnlockAchievement(int _achievementIndex) {
		pribevoEngineGooglePlayGames.UnlockAchievement(_achievementIndex);
	}
	public void IncrementAchievement(int _achievementIndex, int _amount) {
		pribevoEngineGooglePlayGames.IncrementAchievement(_achievementIndex, _amount);
	}
	/// <summary>
	/// Prints only when IsTesting is set, which Awake copies from underTesting.
	/// </summary>
	public static void PostDebug(string _debugText) {
		if (IsTesting) {
			print(_debugText);
		}
	}
	private bool CheckInternetAvailable() {
		bool isConnected;
		// LAN and carrier data both count as connected, and NotReachable gives false. Reachability
		// reports only a route, not a working server.
		switch (Application.internetReachability) {
			case NetworkReachability.ReachableViaLocalAreaNetwork: 
				isConnected = true; 
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork: 
				isConnected = true; 
				break;
			default: 
				isConnected = false; 
				break;
		}
		PostDebug("Checking INTERNET connection: " + isConnected);
		return isConnected;
	}
	private void CheckEventSystemPresent() {
		bool isPresentEventSystem = false;
		// The lookup is by object name only, so an EventSystem with another name is not found and
		// a second one gets created.
		GameObject eventSystemObj = GameObject.Find ("EventSystem");
		if (eventSystemObj != null) {
			isPresentEventSystem = true;
		}
		if (!isPresentEventSystem) {
			Instantiate(pribevoEngineComplement.prefabEventSystem);
		}
	}
	public bool CheckWindowsOpen() {
		bool isAnyWindow = false;
		if (MoreGamesRetriever.IsActivated) {
			isAnyWindow = true;
		}
		if (RateWindowScript.IsActivated) {
			isAnyWindow = true;
		}
		return isAnyWindow;
	}
}
