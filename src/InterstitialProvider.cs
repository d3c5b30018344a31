/// <summary>
/// Interstitial ad networks; the numbers are saved by PribevoEngineAds and read back by LoadPrefs.
/// </summary>
public enum InterstitialProvider {
	Admob = 0,
	StartApp = 2,
	UnityAds = 3,
	FbAudienceNetwork = 5,
	AppLovin = 7
}
