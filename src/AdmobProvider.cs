using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Admob banner and interstitial, like StartAppProvider: an interstitial is requested at start,
/// again when a shown one closes and on the periodic check while none is loaded. An Admob
/// interstitial shows once, so each request makes a new one.
/// </summary>
public class AdmobProvider {
	private string interstitialID;
	private InterstitialAd interstitial;
	private BannerView banner;

	public void InitializeBanner(string _bannerID){
		PribevoEngine.PostDebug ("ADMOB - Initializing Banner");
		banner = new BannerView (_bannerID);
		banner.LoadAd ();
	}

	public void ShowBanner(int _positionID){
		banner.Show (_positionID);
	}

	public void HideBanner(){
		banner.Hide ();
	}

	/// <summary>
	/// PribevoEngineAds.OnDestroy calls this also when only interstitials were set up. The removed
	/// banner is kept, so later show and hide calls reach it and show nothing.
	/// </summary>
	public void DestroyBanner(){
		if (banner != null) {
			banner.Destroy ();
		}
	}

	public void Initialize(string _interstitialID, PribevoEngineAnalytics _pribevoEngineAnalytics){
		PribevoEngine.PostDebug ("ADMOB - Initializing");
		interstitialID = _interstitialID;
		RequestInterstitial ();
	}

	public bool CheckReady(){
		return interstitial != null && interstitial.IsLoaded ();
	}

	public void ShowInterstitial(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("ADMOB - Showing Interstitial");
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.InterstitialImpression, _position, AnalyticsAdProvider.Admob);
		interstitial.Show ();
	}

	public void CheckRoutine(){
		bool isReady = CheckReady ();
		if (!isReady) {
			RequestInterstitial ();
		}
		PribevoEngine.PostDebug ("ADMOB - Routine check: " + isReady.ToString ());
	}

	public void DestroyInterstitial(){
		if (interstitial != null) {
			interstitial.Destroy ();
			interstitial = null;
		}
	}

	private void RequestInterstitial(){
		PribevoEngine.PostDebug ("ADMOB - Requesting Interstitial");
		DestroyInterstitial ();
		interstitial = new InterstitialAd (interstitialID);
		interstitial.OnAdClosed += InterstitialClosed;
		interstitial.LoadAd ();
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
