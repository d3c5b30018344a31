/*
 * Plays the game from its start on a save of a later run and checks PribevoEngine's services from
 * the printed transcript: banners, the start and exit interstitials, rewarded videos, analytics
 * events, Play Games increments, Facebook, the rate window and notification reminders. Save builds
 * that save, and Settings supplies other inspector values through PRIBEVO_SETTINGS for one run
 * only. Some tests play the same save folder twice, so the first run's saved state, such as the
 * interstitial order or the Rated flag, shapes the second. After and Stamp come from
 * MainMenuTests.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static MainMenuTests;

/// <summary>
/// PribevoEngine's services (ads, analytics, Play Games, Facebook, rate window, reminders), typed
/// into the game on a save of a later run (car 0 bought, controls chosen), with its inspector values
/// from PRIBEVO_SETTINGS where a job needs another.
/// </summary>
public class PribevoEngineTests {

	static string Save(string ints = "", string strings = "") {
		// The ints are added straight after loadedForFirstTime with no comma, so any value passed
		// in must start with its own comma.
		return GameRun.Saved(GameRun.Played + ",\"loadedForFirstTime\":1" + ints, "", strings);
	}

	/// <summary>
	/// GameRun.Play takes these as environment variables for that one run.
	/// </summary>
	static Dictionary<string, string> Settings(string values) {
		return new Dictionary<string, string> { { "PRIBEVO_SETTINGS", values } };
	}

	[Fact]
	public void BannersShowOnTheMapAndHideForTheRaceOnTheSelectedNetwork() {
		string[] admob = After(GameRun.Play(Save(), GameRun.ToRace));
		Assert.Contains("Admob: banner shown at 0", admob[4]);
		Assert.Contains("Admob: banner hidden", admob[6]);
		// When FbAudienceNetwork is selected, only that network prints a banner. With
		// initBannerSystem off, no banner line appears at all.
		string facebook = GameRun.Play(Save(), Settings("bannerProviderSelected=FbAudienceNetwork"), GameRun.ToMap);
		Assert.Contains("AudienceNetwork: banner shown", facebook);
		Assert.DoesNotContain("Admob: banner", facebook);
		Assert.DoesNotContain("banner", GameRun.Play(Save(), Settings("initBannerSystem=false"), GameRun.ToRace));
	}

	[Fact]
	public void TheStartInterstitialComesFromTheFirstNetworkWhichMovesLastForTheNextRunUnlessTheVersionIsRaised() {
		string data = Save();
		// The first run shows the start ad from Admob, which is then saved last.
		Assert.Contains("Analytics: InterstitialImpression/Start/Admob/1\nAdmob: interstitial shown", GameRun.Play(data, "wait 0.6"));
		string saved = GameRun.Saves(data);
		// Saved as enum ints, 2, 3, 5, 7, 0 is StartApp, UnityAds, Facebook, AppLovin, Admob.
		int[] order = { 2, 3, 5, 7, 0 };
		for (int i = 0; i < order.Length; i++) {
			Assert.Contains("\"PribevoEngine_ProviderOrder_" + i + "\":" + order[i], saved);
		}
		// The same save starts the next run with StartApp. versionNumber=2 brings Admob back
		// first.
		Assert.Contains("StartApp: interstitial shown", GameRun.Play(data, "wait 0.6"));
		Assert.Contains("Admob: interstitial shown", GameRun.Play(data, Settings("versionNumber=2"), "wait 0.6"));
	}

	[Fact]
	public void QuittingShowsTheExitInterstitialThenEndsOrEndsAtOnceWithTheExitAdOff() {
		// After the start ad Admob is last, so the exit interstitial comes from StartApp, and
		// Application.Quit follows it.
		string[] run = After(GameRun.Play(Save(), "wait 0.6", "key escape", "press Yes", "show"));
		Assert.Contains("StartApp: interstitial shown\nApplication.Quit", run[3]);
		Assert.Equal(4, run.Length);
		// Clicking the exit ad logs an InterstitialClick under Exit before the game quits.
		string[] clicked = After(GameRun.Play(Save(), "wait 0.6", "clickad", "key escape", "press Yes"));
		Assert.Contains("StartApp: interstitial clicked\nAnalytics: InterstitialClick/Exit/StartApp/1\nApplication.Quit", clicked[4]);
		string[] off = After(GameRun.Play(Save(), Settings("showInterstitialOnExit=false"), "wait 0.6", "key escape", "press Yes"));
		Assert.DoesNotContain("interstitial shown", off[3]);
		Assert.Contains("Application.Quit", off[3]);
	}

	[Fact]
	public void RewardedVideosTakeTurnsOnTheNetworksUntilEachReachesItsCap() {
		// With a cap of 1, two presses use UnityAds and then AppLovin. That leaves no video, and
		// its money button is gone.
		string[] run = After(GameRun.Play(Save(), Settings("videoRewardLimitation=1"), "wait 0.6", "press VideoForMoney", "wait 0.5", "press VideoForMoney", "wait 0.5", "show"));
		Assert.Contains("UnityAds: video watched", run[2]);
		Assert.Contains("AppLovin: video watched", run[4]);
		Assert.Contains("PlayerMoneyText: 2,250", run[6]);
		Assert.DoesNotContain("VideoMoneyText", run[6]);
	}

	[Fact]
	public void AnalyticsSendsAdMenuAndRateWindowEventsOnlyWhenOn() {
		string[] actions = { "wait 0.6", "press ButtonFacebookPage", "press ButtonRate", "press No", "press VideoForMoney" };
		// Each action is logged under its category and network. With enableAnalytics off, the same
		// actions print no Analytics line.
		string on = GameRun.Play(Save(), actions);
		Assert.Contains("Analytics: InterstitialImpression/Start/Admob/1", on);
		Assert.Contains("Analytics: BehaviourInteraction/General/FacebookPage/1", on);
		Assert.Contains("Analytics: BehaviourInteraction/RateWindow/LikeNo/1", on);
		Assert.Contains("Analytics: VideoRewardImpression/VideoRewardMoney/UnityAds/1", on);
		Assert.Contains("Analytics: VideoRewardCompleted/VideoRewardMoney/UnityAds/1", on);
		Assert.DoesNotContain("Analytics:", GameRun.Play(Save(), Settings("enableAnalytics=false"), actions));
	}

	[Fact]
	public void PlayGamesSignsInAtStartAndSendsAnIncrementThatFailedWithTheNext() {
		string data = Save();
		// Signed out, the won race's +1 on achievement_7 is not sent and is saved as 1 pending.
		string signedOut = GameRun.Play(data, Settings("initServices=false"), GameRun.ToRace.Concat(new[] { "wait 30", "press WonContinue", "wait 2", "press ButtonPlay" }).ToArray());
		Assert.DoesNotContain("PlayGames: signed in", signedOut);
		Assert.Contains("PlayGames: not signed in, achievement achievement_7 +1 steps not sent", signedOut);
		Assert.Contains("\"PribevoEngine_achievProg_7\":1", GameRun.Saves(data));

		// On the same save, the next run signs in and sends the +1. The pending count is then
		// saved as 0.
		string[] run = After(GameRun.Play(data, GameRun.ToRace));
		Assert.Contains("PlayGames: signed in", run[0]);
		Assert.Contains("PlayGames: achievement achievement_7 +1 steps", run[5]);
		// Sent once: nothing is left pending to send again.
		Assert.Contains("\"PribevoEngine_achievProg_7\":0", GameRun.Saves(data));
	}

	[Fact]
	public void FacebookStartsAsksForALoginBeforeAnInviteReactivatesOnResumeAndOpensItsPages() {
		// With login at start turned off, Facebook only initializes and activates. The first share
		// asks for a login instead of inviting, and the second sends the invite to the 2 friends.
		string[] run = After(GameRun.Play(Save(), Settings("facebookLoginAtStart=false"), "wait 0.6", "friends 2", "press ButtonShareFacebook", "press ButtonShareFacebook", "pause", "resume",
			"press ButtonFacebookPage", "press ButtonMoreGames"));
		Assert.Contains("Facebook: initialized\nFacebook: app activated\n", run[0]);
		Assert.DoesNotContain("signed in as", run[0]);
		Assert.Contains("Facebook: signed in as 100000000000001", run[3]);
		Assert.DoesNotContain("invite", run[3]);
		Assert.Contains("Facebook: invite sent to 2 friends", run[4]);
		// Resuming the app activates Facebook again.
		Assert.Contains("Facebook: app activated", run[6]);
		Assert.Contains("FacebookPage/1\nOpenURL: https://www.facebook.com/SampleStudio", run[7]);
		Assert.Contains("MoreGames/1\nOpenURL: market://search?q=pub:Sample Studio", run[8]);

		// With the default settings the start logs in. With facebookEnabled off, nothing Facebook
		// prints.
		Assert.Contains("Facebook: signed in as", GameRun.Play(Save()));
		Assert.DoesNotContain("Facebook:", GameRun.Play(Save(), Settings("facebookEnabled=false"), "wait 0.6", "press ButtonFacebookLogin", "resume"));
	}

	[Fact]
	public void TheRateWindowLeadsFromLikingToRatingOnceAndCloses() {
		string data = Save();
		// While offline, ButtonRate opens no window. Online, the flow goes from the like window
		// through Yes to the rate window.
		string[] run = After(GameRun.Play(data, "wait 0.6", "network off", "press ButtonRate", "show", "network on", "press ButtonRate", "show", "press Yes", "show",
			"press Rate", "press ButtonRate", "show"));
		Assert.DoesNotContain("WindowText", run[4]);
		Assert.Contains("LikeWindowText: Do you like the game?", run[7]);
		Assert.Contains("Analytics: BehaviourInteraction/RateWindow/LikeYes/1", run[8]);
		Assert.Contains("RateWindowText: Would you rate the game in the store?", run[9]);
		Assert.DoesNotContain("LikeWindowText", run[9]);
		// Rate logs RateYes and RateApp and opens the store page. It saves PribevoEngine_Rated,
		// after which ButtonRate opens nothing, even in a later run.
		Assert.Contains("RateYes/1\nAnalytics: BehaviourInteraction/General/RateApp/1\nOpenURL: market://details?id=com.example.unity", run[10]);
		Assert.DoesNotContain("WindowText", run[12]);
		Assert.Contains("\"PribevoEngine_Rated\":1", GameRun.Saves(data));
		Assert.DoesNotContain("WindowText", GameRun.Play(data, "wait 0.6", "press ButtonRate", "show"));

		// No on the like window closes it, and so does Later on the rate window. Each logs its own
		// event.
		string[] no = After(GameRun.Play(Save(), "wait 0.6", "press ButtonRate", "press No", "show", "press ButtonRate", "press Yes", "press Later", "show"));
		Assert.Contains("RateWindow/LikeNo/1", no[3]);
		Assert.DoesNotContain("WindowText", no[4]);
		Assert.Contains("RateWindow/RateLater/1", no[7]);
		Assert.DoesNotContain("WindowText", no[8]);
	}

	[Fact]
	public void EnteringTheMainMenuSchedulesTheFuelAndGiftRemindersInPlaceOfTheEarlierOnes() {
		// The save holds 3 fuel and fuel and gift stamps, so entering the main menu has both
		// reminders to schedule.
		string data = Save(",\"PlayerFuel\":3", Stamp("FuelStamp", 100) + "," + Stamp("GiftStamp", 60));
		string[] run = After(GameRun.Play(data, GameRun.ToMap.Concat(new[] { "press ButtonHome", "wait 2" }).ToArray()));
		Assert.Matches("Notification scheduled: Tank full! .*\nNotification scheduled: Free gift! ", run[1]);
		// Coming back to the main menu cancels the 2 earlier reminders before scheduling them
		// again.
		Assert.Matches("Notifications cancelled: 2\nNotification scheduled: Tank full! .*\nNotification scheduled: Free gift! ", run[7]);
	}
}
