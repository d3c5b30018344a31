/// <summary>
/// Choices made in the like and rate windows, sent to analytics.
/// </summary>
public enum AnalyticsBehaviourRateWindow {
	LikeYes,
	LikeNo,
	RateYes,
	RateLater
}
