using UnityEngine;
using AudienceNetwork;

/// <summary>
/// Facebook Audience Network banner and interstitial, like StartAppProvider: readiness comes from
/// the load callback; an interstitial is requested at start, again when a shown one closes and on
/// the periodic check while none is loaded.
/// </summary>
public class FacebookProvider {
	private string interstitialID;
	private InterstitialAd interstitialAd;
	private bool isInterstitialLoaded;
	private AdView adView;

	public void InitializeBanner(string _bannerID, GameObject _gameObject){
		PribevoEngine.PostDebug ("FACEBOOK - Initializing Banner");
		adView = new AdView (_bannerID);
		adView.LoadAd ();
	}

	public void ShowBanner(){
		adView.Show ();
	}

	/// <summary>
	/// PribevoEngineAds.OnDestroy calls this also when only interstitials were set up. The removed
	/// banner is kept, so a later show reaches it and shows nothing.
	/// </summary>
	public void DestroyBanner(){
		if (adView != null) {
			adView.Dispose ();
		}
	}

	public void Initialize(string _interstitialID, GameObject _gameObject, PribevoEngineAnalytics _pribevoEngineAnalytics){
		PribevoEngine.PostDebug ("FACEBOOK - Initializing");
		interstitialID = _interstitialID;
		RequestInterstitial ();
	}

	public bool CheckReady(){
		return isInterstitialLoaded;
	}

	public void ShowInterstitial(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("FACEBOOK - Showing Interstitial");
		// Cleared before showing so the cascade cannot pick it again until a new ad loads.
		isInterstitialLoaded = false;
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.InterstitialImpression, _position, AnalyticsAdProvider.FbAudienceNetwork);
		interstitialAd.Show ();
	}

	public void CheckRoutine(){
		bool isReady = CheckReady ();
		if (!isReady) {
			RequestInterstitial ();
		}
		PribevoEngine.PostDebug ("FACEBOOK - Routine check: " + isReady.ToString ());
	}

	public void DestroyInterstitial(){
		if (interstitialAd != null) {
			interstitialAd.Dispose ();
			interstitialAd = null;
		}
	}

	private void RequestInterstitial(){
		PribevoEngine.PostDebug ("FACEBOOK - Requesting Interstitial");
		DestroyInterstitial ();
		isInterstitialLoaded = false;
		interstitialAd = new InterstitialAd (interstitialID);
		interstitialAd.InterstitialAdDidLoad = () => isInterstitialLoaded = true;
		interstitialAd.InterstitialAdDidClose = InterstitialClosed;
		interstitialAd.LoadAd ();
	}

	private void InterstitialClosed(){
		// With IsQuitting set by QuitApp, closing the exit ad ends the app.
		if (PribevoEngineAds.IsQuitting) {
			Application.Quit ();
		} else {
			RequestInterstitial ();
		}
	}
}
