using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads interstitials (the skippable "video" placement) and rewarded videos
/// ("rewardedVideo"). Unity Ads loads its ads itself once initialized, so the periodic check
/// initializes again while none is ready. A rewarded video sets PribevoEngineAds.VideoRewardStatus
/// from how it ended: Finished only when watched to the end.
/// </summary>
public class UnityAdsProvider {
	private string gameID;

	public void Initialize(string _gameID, PribevoEngineAnalytics _pribevoEngineAnalytics){
		PribevoEngine.PostDebug ("UNITYADS - Initializing");
		gameID = _gameID;
		Advertisement.Initialize (gameID);
	}

	public bool CheckReady(){
		return Advertisement.IsReady ();
	}

	public void ShowInterstitial(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("UNITYADS - Showing Interstitial");
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.InterstitialImpression, _position, AnalyticsAdProvider.UnityAds);
		ShowOptions options = new ShowOptions ();
		options.resultCallback = InterstitialClosed;
		Advertisement.Show ("video", options);
	}

	public void ShowVideoReward(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("UNITYADS - Showing Video Reward");
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.VideoRewardImpression, _position, AnalyticsAdProvider.UnityAds);
		ShowOptions options = new ShowOptions ();
		options.resultCallback = (ShowResult _result) => VideoRewardEnded (_result, _position);
		Advertisement.Show ("rewardedVideo", options);
	}

	public void CheckRoutine(){
		bool isReady = CheckReady ();
		if (!isReady) {
			Advertisement.Initialize (gameID);
		}
		PribevoEngine.PostDebug ("UNITYADS - Routine check: " + isReady.ToString ());
	}

	private void InterstitialClosed(ShowResult _result){
		if (PribevoEngineAds.IsQuitting) {
			Application.Quit ();
		}
	}

	private void VideoRewardEnded(ShowResult _result, AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("UNITYADS - Video Reward " + _result.ToString ());
		switch (_result) {
			case ShowResult.Finished:
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Finished;
				PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.VideoRewardCompleted, _position, AnalyticsAdProvider.UnityAds);
				break;
			case ShowResult.Skipped:
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Skipped;
				break;
			case ShowResult.Failed:
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Failed;
				break;
		}
	}
}
