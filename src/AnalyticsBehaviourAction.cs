/// <summary>
/// Actions of BehaviourInteraction analytics events.
/// </summary>
public enum AnalyticsBehaviourAction {
	General,
	GameStatistics,
	OfferWall,
	RateWindow
}
