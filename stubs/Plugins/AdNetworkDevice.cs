// Stand-in for the person watching the ad networks' rewarded videos: whether the next one is closed early (a host command; a test's call).

/// <summary>
/// Shared by the Unity Ads and AppLovin stand-ins. Set CloseNextVideoEarly and the next rewarded
/// video shown by either network is closed before its end; that video clears the switch.
/// </summary>
public static class AdNetworkDevice {
	public static bool CloseNextVideoEarly;

	internal static bool ConsumeCloseNextVideoEarly() {
		bool closeEarly = CloseNextVideoEarly;
		CloseNextVideoEarly = false;
		return closeEarly;
	}
}
