/// <summary>
/// Where in the game's flow an ad was shown.
/// </summary>
public enum AnalyticsAdPosition {
	Start,
	Exit,
	Win,
	Lose,
	Offerwall,
	VideoRewardFuel,
	VideoRewardGift,
	VideoRewardMoney
}
