// Stand-in for the Unity Ads SDK: once initialized an ad is always ready; an interstitial is closed at once, a rewarded video is watched to the end unless the person closes it early.
namespace UnityEngine.Advertisements {
	/// <summary>
	/// The "rewardedVideo" placement is the rewarded video and reads AdNetworkDevice; any other
	/// placement is an interstitial that the person closes at once (Skipped).
	/// </summary>
	public static class Advertisement {
		private static bool isInitialized;

		public static void Initialize(string _gameID) {
			isInitialized = true;
		}

		public static bool IsReady() {
			return isInitialized;
		}

		public static void Show(string _placementID, ShowOptions _options) {
			ShowResult result;
			if (!isInitialized) {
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
			_options.resultCallback (result);
		}
	}
}
