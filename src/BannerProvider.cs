/// <summary>
/// Banner ad networks.
/// </summary>
public enum BannerProvider {
	Admob,
	FbAudienceNetwork
}
