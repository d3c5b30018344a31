/// <summary>
/// Ad networks as named in analytics events.
/// </summary>
public enum AnalyticsAdProvider {
	Admob,
	StartApp,
	UnityAds,
	FbAudienceNetwork,
	AppLovin
}
