/*
 * Starts the game in this process and calls PribevoEngine and its parts directly to check the
 * rules of its services: the interstitial cascade and how it is saved, the periodic ad check,
 * video caps, quitting, pending achievement increments and banners. Start passes inspector values
 * through the PRIBEVO_SETTINGS environment variable for that launch only, waits until the main
 * menu is reached and returns the engine object. Tests then change static provider flags or
 * component fields and read PlayerPrefs, GoogleAnalyticsV4.Events and PlayGamesPlatform's records.
 * Those records are static, so each test clears the ones it reads.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>The rules PribevoEngine's services rest on, on the game started in this process.</summary>
public class PribevoEngineRuleTests {

	/// <summary>
	/// These short names let the expected orders below be written as plain arrays.
	/// </summary>
	const InterstitialProvider Admob = InterstitialProvider.Admob, StartApp = InterstitialProvider.StartApp, UnityAds = InterstitialProvider.UnityAds,
		Facebook = InterstitialProvider.FbAudienceNetwork, AppLovin = InterstitialProvider.AppLovin;

	/// <summary>The game started on this save (a new one by default) with these inspector values, run into the main menu; its PribevoEngine.</summary>
	static GameObject Start(string settings = null, string data = null) {
		GoogleAnalyticsV4.Events.Clear();
		// The variable is read during startup and removed in finally, even when the start throws,
		// so the next Start does not inherit these values.
		Environment.SetEnvironmentVariable("PRIBEVO_SETTINGS", settings);
		try {
			GameRun.StartHost(data ?? GameRun.NewDataFolder());
		} finally {
			Environment.SetEnvironmentVariable("PRIBEVO_SETTINGS", null);
		}
		// Waiting 0.6 s lets the game leave Splash and run its startup work before the test uses
		// the engine.
		GameRun.Type("wait 0.6");
		return GameObject.Find("PribevoEngine");
	}

	[Fact]
	public void TheCascadeShowsTheFirstReadyNetworkAndMovesItLastKeepingTheOthersInOrder() {
		PribevoEngineAds ads = Start().GetComponent<PribevoEngineAds>();
		// The default order begins Admob, StartApp, UnityAds, Facebook, AppLovin. Win shows Admob
		// and moves it last. StartApp is then not ready, so Lose goes on to UnityAds and moves it
		// last, and the others keep their order.
		ads.ShowInterstitial(AnalyticsAdPosition.Win);
		StartAppProvider.isStartAppReady = false;
		ads.ShowInterstitial(AnalyticsAdPosition.Lose);
		Assert.Equal(new[] { StartApp, Facebook, AppLovin, Admob, UnityAds }, ads.interstitialProviderOrder);
		// On a new save no start interstitial is logged, so the only events are these two.
		Assert.Equal(new[] { "InterstitialImpression/Win/Admob/1", "InterstitialImpression/Lose/UnityAds/1" }, GoogleAnalyticsV4.Events);
		// The order is saved slot by slot as enum ints, so slot 4 now holds UnityAds.
		Assert.Equal((int)UnityAds, PlayerPrefs.GetInt("PribevoEngine_ProviderOrder_4"));
	}

	[Fact]
	public void ASavedCascadeIsReadBackNetworkByNetworkUntilTheVersionIsRaised() {
		// Version 1 with slots 7, 5, 3, 2, 0 is read back as AppLovin, Facebook, UnityAds,
		// StartApp, Admob, and the video slots 1, 0 as AppLovin, UnityAds.
		string data = GameRun.Saved("\"PribevoEngine_ProviderVersion\":1,\"PribevoEngine_ProviderOrder_0\":7,\"PribevoEngine_ProviderOrder_1\":5,\"PribevoEngine_ProviderOrder_2\":3,"
			+ "\"PribevoEngine_ProviderOrder_3\":2,\"PribevoEngine_ProviderOrder_4\":0,\"PribevoEngine_ProviderVideoOrder_0\":1,\"PribevoEngine_ProviderVideoOrder_1\":0");
		PribevoEngineAds ads = Start(null, data).GetComponent<PribevoEngineAds>();
		Assert.Equal(new[] { AppLovin, Facebook, UnityAds, StartApp, Admob }, ads.interstitialProviderOrder);
		Assert.Equal(new[] { VideoRewardProvider.AppLovin, VideoRewardProvider.UnityAds }, ads.videoRewardProviderOrder);

		// Raising versionNumber to 2 drops the saved order for the default one and saves the new
		// version and slot 0. The start interstitial is turned off, so it cannot reorder the list
		// before the check.
		ads = Start("versionNumber=2 showInterstitialOnStart=false", data).GetComponent<PribevoEngineAds>();
		Assert.Equal(new[] { Admob, StartApp, UnityAds, Facebook, AppLovin }, ads.interstitialProviderOrder);
		Assert.Equal(2, PlayerPrefs.GetInt("PribevoEngine_ProviderVersion"));
		Assert.Equal((int)Admob, PlayerPrefs.GetInt("PribevoEngine_ProviderOrder_0"));
	}

	[Fact]
	public void ThePeriodicCheckRequestsANetworkWithNoAdReady() {
		PribevoEngine engine = Start("interstitialProviderOrder=StartApp").GetComponent<PribevoEngine>();
		// Shown offline, StartApp's next ad fails to load.
		GameRun.Type("network off");
		engine.ShowInterstitial(AnalyticsAdPosition.Lose);
		// Within 25 s of the network coming back no new request has been made. By 30 s the check
		// has requested again.
		GameRun.Type("network on", "wait 25");
		Assert.False(StartAppProvider.isStartAppReady);
		GameRun.Type("wait 5");
		Assert.True(StartAppProvider.isStartAppReady);
	}

	[Fact]
	public void EachVideoNetworkStopsAtItsCapAPlayingVideoIsNotStartedAgainAndNoNetworkFails() {
		GameObject engineObject = Start("videoRewardLimitation=2");
		PribevoEngine engine = engineObject.GetComponent<PribevoEngine>();
		// While a video is marked as playing, ShowVideoReward starts nothing and logs no event.
		PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Showing;
		engine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney);
		Assert.False(engine.VideoRewardFinished());
		Assert.Empty(GoogleAnalyticsV4.Events);
		PribevoEngineAds.VideoRewardStatus = VideoRewardResult.Finished;

		// With a cap of 2, the networks take turns, UnityAds then AppLovin. Each is used twice,
		// and after that no video is available.
		foreach (string network in new[] { "UnityAds", "AppLovin", "UnityAds", "AppLovin" }) {
			Assert.True(engine.CheckVideoRewardAvailable());
			Assert.Contains(network + ": video watched", GameRun.Printed(() => engine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney)));
			Assert.True(engine.VideoRewardCompleted());
		}
		Assert.False(engine.CheckVideoRewardAvailable());

		// With no networks in the list, the show ends at once as finished but not completed.
		engineObject.GetComponent<PribevoEngineAds>().videoRewardProviderOrder = new VideoRewardProvider[0];
		engine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney);
		Assert.True(engine.VideoRewardFinished());
		Assert.False(engine.VideoRewardCompleted());
	}

	[Fact]
	public void AVideoNetworkAtItsCapIsPassedOverWhenItStandsFirst() {
		GameObject engineObject = Start("videoRewardLimitation=1");
		PribevoEngine engine = engineObject.GetComponent<PribevoEngine>();
		// The cap is 1, so once UnityAds has played, putting it back first still leads to AppLovin
		// being shown.
		Assert.Contains("UnityAds: video watched", GameRun.Printed(() => engine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney)));
		engineObject.GetComponent<PribevoEngineAds>().videoRewardProviderOrder = new[] { VideoRewardProvider.UnityAds, VideoRewardProvider.AppLovin };
		Assert.True(engine.CheckVideoRewardAvailable());
		Assert.Contains("AppLovin: video watched", GameRun.Printed(() => engine.ShowVideoReward(AnalyticsAdPosition.VideoRewardMoney)));
	}

	[Fact]
	public void QuittingWaitsForAnOpenWindowAndSkipsAdmobAndUnityAds() {
		// Only Admob and UnityAds are in the cascade, and neither shows an exit ad, so quitting
		// logs no impression.
		PribevoEngine engine = Start("interstitialProviderOrder=Admob,UnityAds").GetComponent<PribevoEngine>();
		// While the rate window is open, QuitApp does not quit. After No closes it, the second
		// call quits.
		GameRun.Type("press ButtonRate");
		engine.QuitApp();
		Assert.False(Engine.HasQuit);
		GameRun.Type("press No");
		engine.QuitApp();
		Assert.True(Engine.HasQuit);
		Assert.DoesNotContain(GoogleAnalyticsV4.Events, e => e.StartsWith("InterstitialImpression"));
	}

	[Fact]
	public void AFailedIncrementIsKeptOnceAndSentWithTheNextAndTheScreensSignInFirst() {
		GameObject engineObject = Start("initServices=false");
		PribevoEngine engine = engineObject.GetComponent<PribevoEngine>();
		PlayGamesPlatform.Increments.Clear();
		// While signed out, the 3 steps are kept in PlayerPrefs. An increment of 0 leaves that at
		// 3, and the achievements button does nothing.
		engine.IncrementAchievement(2, 3);
		engine.IncrementAchievement(2, 0);
		Assert.Equal(3, PlayerPrefs.GetInt("PribevoEngine_achievProg_2"));
		Assert.DoesNotContain("PlayGames", GameRun.Type("press ButtonAchievements"));

		engineObject.GetComponent<PribevoEngineGooglePlayGames>().initServices = true;
		// With services on, the first press only signs in and the second shows the achievements.
		string[] screens = GameRun.Type("press ButtonAchievements", "press ButtonAchievements").Split("> ");
		Assert.Equal("press ButtonAchievements\nPlayGames: signed in\n", screens[1]);
		Assert.Equal("press ButtonAchievements\nPlayGames: showing achievements\n", screens[2]);

		// The pending 3 are sent together with the new 1, giving 4, and the stored pending count
		// drops to 0 a frame later.
		engine.IncrementAchievement(2, 1);
		GameRun.Type("wait 0.1");
		Assert.Equal(4, PlayGamesPlatform.Increments["achievement_2"]);
		Assert.Equal(0, PlayerPrefs.GetInt("PribevoEngine_achievProg_2"));
		// The service's answer came a frame later: what it took is not sent again.
		engine.IncrementAchievement(2, 1);
		// The record keeps a running total: 4 + 1 = 5, so the 3 sent earlier were not added again.
		Assert.Equal(5, PlayGamesPlatform.Increments["achievement_2"]);
	}

	[Fact]
	public void ACancelledBannerIsRemovedAndShowsNoMore() {
		PribevoEngine engine = Start().GetComponent<PribevoEngine>();
		// After CancelBanner, ShowBanner and HideBanner print nothing, so the banner stays gone.
		Assert.Equal("Admob: banner shown at 0\n", GameRun.Printed(() => engine.ShowBanner(0)));
		Assert.Equal("Admob: banner removed\n", GameRun.Printed(engine.CancelBanner));
		Assert.Equal("", GameRun.Printed(() => { engine.ShowBanner(0); engine.HideBanner(); }));
	}
}
