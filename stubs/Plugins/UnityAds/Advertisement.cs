// Stand-in for the Unity Ads SDK: once initialized it loads an ad while the device is online; an interstitial is closed at once, a rewarded video is watched to the end unless the person closes it early.
namespace UnityEngine.Advertisements {
	/// <summary>
	/// The "rewardedVideo" placement is the rewarded video and reads AdNetworkDevice; any other
	/// placement is an interstitial that the person closes at once (Skipped). Initialize loads an ad,
	/// and so does each show, for the next one; a load fails while the device is offline
	/// (Engine.Online).
	/// </summary>
	public static class Advertisement {
		private static bool isReady;

		public static void Initialize(string _gameID) {
			isReady = Engine.Online;
		}

		public static bool IsReady() {
			return isReady;
		}

		public static void Show(string _placementID, ShowOptions _options) {
			ShowResult result;
			if (!isReady) {
				result = ShowResult.Failed;
			} else if (_placementID != "rewardedVideo") {
				Debug.Log ("UnityAds: interstitial shown");
				result = ShowResult.Skipped;
			} else if (AdNetworkDevice.ConsumeCloseNextVideoEarly ()) {
				Debug.Log ("UnityAds: video closed early");
				result = ShowResult.Skipped;
			} else {
				Debug.Log ("UnityAds: video watched");
				result = ShowResult.Finished;
			}
			// The next ad loads as this one ends.
			isReady = isReady && Engine.Online;
			_options.resultCallback (result);
		}
	}
}
