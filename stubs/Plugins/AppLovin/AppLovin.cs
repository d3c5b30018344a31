// Stand-in for the AppLovin SDK: a preload fills while the device is online; a shown interstitial is closed at once; a rewarded video is watched to the end unless the person closes it early.
using UnityEngine;

/// <summary>
/// One interstitial and one rewarded video preloaded at a time, each only while the device is
/// online (Engine.Online). What happens to a shown ad goes to the ad listener as an event name:
/// "HIDDENINTER" (interstitial closed), "REWARDAPPROVED" (video watched to the end),
/// "USERCLOSEDEARLY" (video closed early, see AdNetworkDevice), "REWARDFAILED" (no video loaded).
/// </summary>
public static class AppLovin {
	private static System.Action<string> adListener;
	private static bool isInterstitialLoaded;
	private static bool isRewardedLoaded;

	public static void SetAdListener(System.Action<string> _listener) {
		adListener = _listener;
	}

	public static void PreloadInterstitial() {
		isInterstitialLoaded = Engine.Online;
	}

	public static bool HasPreloadedInterstitial() {
		return isInterstitialLoaded;
	}

	public static void ShowInterstitial() {
		if (isInterstitialLoaded) {
			isInterstitialLoaded = false;
			Debug.Log ("AppLovin: interstitial shown");
			adListener ("HIDDENINTER");
		}
	}

	public static void LoadRewardedInterstitial() {
		isRewardedLoaded = Engine.Online;
	}

	public static bool IsIncentInterstitialReady() {
		return isRewardedLoaded;
	}

	public static void ShowRewardedInterstitial() {
		if (!isRewardedLoaded) {
			adListener ("REWARDFAILED");
		} else {
			isRewardedLoaded = false;
			if (AdNetworkDevice.ConsumeCloseNextVideoEarly ()) {
				Debug.Log ("AppLovin: video closed early");
				adListener ("USERCLOSEDEARLY");
			} else {
				Debug.Log ("AppLovin: video watched");
				adListener ("REWARDAPPROVED");
			}
		}
	}
}
