/// <summary>
/// General interactions sent to analytics.
/// </summary>
public enum AnalyticsBehaviourItem {
	OfferWall,
	MoreGames,
	FacebookInviteMain,
	FacebookInviteCar,
	FacebookPage,
	ShareAllMedia,
	RateApp
}
