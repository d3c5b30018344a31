// Stand-in for the person watching the ad networks' ads: whether the next rewarded video is closed early and whether the next StartApp interstitial is clicked (host commands; a test's call).

/// <summary>
/// Shared by the ad network stand-ins. Set CloseNextVideoEarly and the next rewarded video shown
/// by Unity Ads or AppLovin is closed before its end; set ClickNextInterstitial and the next
/// interstitial StartApp shows is clicked. The ad that reads a switch clears it.
/// </summary>
public static class AdNetworkDevice {
	public static bool CloseNextVideoEarly;
	public static bool ClickNextInterstitial;

	internal static bool ConsumeCloseNextVideoEarly() {
		bool closeEarly = CloseNextVideoEarly;
		CloseNextVideoEarly = false;
		return closeEarly;
	}
}
