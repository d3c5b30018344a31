/*
 * AppLovin's static calls are wrapped so each ad kind loads, reports readiness and shows
 * independently, with one event handler shared by both. The show methods send the impression
 * analytic first, then show, then at once ask for the next ad. The video's position is stored at
 * show time and read back later when AppLovin reports the outcome.
 */
using UnityEngine;

/// <summary>
/// AppLovin interstitials and rewarded videos, like StartAppProvider: each is preloaded at start,
/// right after it is shown and on its periodic check while none is loaded. AppLovin's events set
/// PribevoEngineAds.VideoRewardStatus: Finished only for a video watched to the end.
/// </summary>
public class AppLovinProvider {
	/// <summary>
	/// The reward events carry no position, so the completion analytic uses this value kept from
	/// the last ShowVideoReward.
	/// </summary>
	private AnalyticsAdPosition lastVideoPosition;

	public void InitializeInterstitial(){
		PribevoEngine.PostDebug ("APPLOVIN - Initializing Interstitial");
		// Both initializers register the same handler, so either one alone is enough to receive
		// events.
		AppLovin.SetAdListener (OnAppLovinEvent);
		AppLovin.PreloadInterstitial ();
	}

	public void InitializeVideoReward(){
		PribevoEngine.PostDebug ("APPLOVIN - Initializing Video Reward");
		AppLovin.SetAdListener (OnAppLovinEvent);
		AppLovin.LoadRewardedInterstitial ();
	}

	public bool CheckInterstitialReady(){
		return AppLovin.HasPreloadedInterstitial ();
	}

	public bool CheckVideoRewardReady(){
		return AppLovin.IsIncentInterstitialReady ();
	}

	public void ShowInterstitial(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("APPLOVIN - Showing Interstitial");
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.InterstitialImpression, _position, AnalyticsAdProvider.AppLovin);
		AppLovin.ShowInterstitial ();
		// Asked for right after showing, so the next ad can be ready before the periodic check
		// runs.
		AppLovin.PreloadInterstitial ();
	}

	public void ShowVideoReward(AnalyticsAdPosition _position){
		PribevoEngine.PostDebug ("APPLOVIN - Showing Video Reward");
		lastVideoPosition = _position;
		PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.VideoRewardImpression, _position, AnalyticsAdProvider.AppLovin);
		AppLovin.ShowRewardedInterstitial ();
		AppLovin.LoadRewardedInterstitial ();
	}

	public void CheckRoutineInterstitial(){
		bool isReady = CheckInterstitialReady ();
		if (!isReady) {
			AppLovin.PreloadInterstitial ();
		}
		PribevoEngine.PostDebug ("APPLOVIN - Interstitial routine check: " + isReady.ToString ());
	}

	public void CheckRoutineVideoReward(){
		bool isReady = CheckVideoRewardReady ();
		if (!isReady) {
			AppLovin.LoadRewardedInterstitial ();
		}
		PribevoEngine.PostDebug ("APPLOVIN - Video Reward routine check: " + isReady.ToString ());
	}

	private void OnAppLovinEvent(string _event){
		PribevoEngine.PostDebug ("APPLOVIN - Event: " + _event);
		// Any other event is only logged.
		switch (_event) {
			case "HIDDENINTER":
				// Otherwise nothing is needed, since the next interstitial was already requested
				// in ShowInterstitial.
				if (PribevoEngineAds.IsQuitting) {
					Application.Quit ();
				}
				break;
			case "REWARDAPPROVED":
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Finished;
				PribevoEngineAnalytics.SendAdAnalytic (AnalyticsCategory.VideoRewardCompleted, lastVideoPosition, AnalyticsAdProvider.AppLovin);
				break;
			case "USERCLOSEDEARLY":
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Skipped;
				break;
			case "REWARDFAILED":
				PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Failed;
				break;
		}
	}
}
