/// <summary>
/// Rewarded video networks; the numbers are saved by PribevoEngineAds and read back by LoadPrefs.
/// </summary>
public enum VideoRewardProvider {
	UnityAds = 0,
	AppLovin = 1
}
