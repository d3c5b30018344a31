/// <summary>
/// Event categories sent to analytics.
/// </summary>
public enum AnalyticsCategory {
	InterstitialImpression,
	InterstitialClick,
	VideoRewardImpression,
	VideoRewardCompleted,
	BehaviourInteraction
}
