/*
 * Plays whole races to their end through GameRun, using saves built from Played plus each test's
 * int and float entries. It then checks the results text from show, the log lines typed before it,
 * and what GameRun.Saves reads back. Reusing a folder across Race or Play calls carries money,
 * stars, best distance and fuel into the next run.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The finished-race screen's jobs, typed into the game from its start into a race of the chosen
/// level (0 race, 1 time trial, 3 boss, 6 leaderboard), driven to its end, with a prepared save.
/// </summary>
public class ResultsTests {

	/// <summary>Nitro held from the start wins a race or a boss race.</summary>
	static readonly string[] Win = { "wait 8", "hold Nitro", "wait 40" };

	static string Save(string ints, string floats = "") {
		return GameRun.Saved(GameRun.Played + ints, floats);
	}


	[Fact]
	public void ARaceShowsThePlacePaysTheTiersNotYetEarnedAndAWastedCarEarnsNothing() {
		string folder = Save(",\"MapStars_0\":1");
		string[] shown = GameRun.Race(folder, Win.Concat(new[] { "show" }).ToArray());
		Assert.Contains("Place: 1\nPlaceSuffix: st\n", shown[1]);
		// One star earned before: its $100 is not paid again; $400 counts up to the saved balance.
		Assert.Contains("PlayerMoneyText: 1,650\nPlayerStarsText: 3\n", shown[1]);
		Assert.Contains("RaceRewardFirst: $0\n", shown[1]);
		Assert.Contains("WonContinueCaption: Continue", shown[1]);
		Assert.Contains("\"PlayerCash\":1650", GameRun.Saves(folder));
		Assert.Contains("\"MapStars_0\":3", GameRun.Saves(folder));

		folder = Save("");
		// Steering left and then braking gets the car wasted, so no place is shown, money stays
		// 1,250 and the level saves 0 stars.
		shown = GameRun.Race(folder, "wait 6.2", "hold Left", "wait 4", "hold Brake", "wait 40", "show");
		Assert.Contains("Wasted: Wasted!", shown[1]);
		Assert.Contains("Place: \n", shown[1]);
		Assert.Contains("PlayerMoneyText: 1,250\nPlayerStarsText: 0\n", shown[1]);
		Assert.Contains("LostRetryCaption: Retry", shown[1]);
		// shown[0] is the output before the first show, where the analytics and achievement lines
		// appear.
		Assert.Contains("LevelLost_1/1", shown[0]);
		Assert.Contains("\"MapStars_0\":0", GameRun.Saves(folder));
	}

	[Fact]
	public void ATimeTrialGivesStarsForTheTimeDrivenAndSavesItAndRunsOutPastTheThirdTime() {
		string folder = Save(",\"PlayerLevelIndex\":1");
		string[] shown = GameRun.Race(folder, "wait 30", "show");
		// 10.20 s beats the 00:55.00 first target, giving three stars and $600 (1,250 to 1,850),
		// and the time is saved.
		Assert.Contains("TrialTime: 00:10.20\nTrialTimeFirst: 00:55.00\nTrialTimeSecond: 00:59.00\nTrialTimeThird: 01:03.00\n", shown[1]);
		Assert.Contains("PlayerMoneyText: 1,850\nPlayerStarsText: 3\n", shown[1]);
		Assert.Contains("\"MapStars_1\":3", GameRun.Saves(folder));
		Assert.Contains("\"MapTimes_1\":10.2", GameRun.Saves(folder));

		// Braked to a stop: the clock passes 01:03 and the trial is lost.
		folder = Save(",\"PlayerLevelIndex\":1");
		shown = GameRun.Race(folder, "wait 8", "hold Brake", "wait 70", "show");
		Assert.Contains("TrialTime: Time's Up!", shown[1]);
		Assert.Contains("PlayerMoneyText: 1,250\nPlayerStarsText: 0\n", shown[1]);
		Assert.Contains("LostRetryCaption: Retry", shown[1]);
		Assert.Contains("LevelLost_2/1", shown[0]);
		Assert.Contains("\"MapStars_1\":0", GameRun.Saves(folder));
	}

	[Fact]
	public void ABossRaceWonPaysItsStarAndRewardOnce() {
		string folder = Save(",\"PlayerLevelIndex\":3");
		// The win shows BossReward $0 but raises money from 1,250 to 4,000, the same 2,750 a lost
		// boss race lists as its reward.
		string[] shown = GameRun.Race(folder, Win.Concat(new[] { "show" }).ToArray());
		Assert.Contains("BossWon: Boss beaten!\nBossReward: $0\n", shown[1]);
		Assert.Contains("PlayerMoneyText: 4,000\nPlayerStarsText: 1\n", shown[1]);
		Assert.Contains("PlayGames: achievement achievement_5 at 100%", shown[0]);
		Assert.Contains("\"MapStars_3\":1", GameRun.Saves(folder));

		// A second win from the same folder leaves the balance at 4,000.
		shown = GameRun.Race(folder, Win.Concat(new[] { "show" }).ToArray());
		Assert.Contains("BossWon: Boss beaten!\nBossReward: $0\n", shown[1]);
		Assert.Contains("\"PlayerCash\":4000", GameRun.Saves(folder));

		shown = GameRun.Race(Save(",\"PlayerLevelIndex\":3"), "wait 60", "show");
		Assert.Contains("BossLost: Boss lost\nBossReward: $2,750\n", shown[1]);
		Assert.Contains("LostHomeCaption: Map", shown[1]);
	}

	[Fact]
	public void ALeaderboardRaceShowsTheDistanceSavesANewBestAndSubmitsIt() {
		// PlayerKMH 0 switches to miles. 0.575 km beats the saved 0.2, so it is saved, shown as
		// 0.36 mi and submitted.
		string folder = Save(",\"MapStars_3\":1,\"PlayerLevelIndex\":6,\"PlayerKMH\":0", "\"MapTimes_6\":0.2");
		string[] shown = GameRun.Race(folder, "wait 35", "show", "press LeaderboardScores");
		Assert.Contains("PlayGames: showing leaderboard leaderboard_0", shown[1]);
		Assert.Contains("NewHighscore: New best!\nScore: 0.36 mi\nHighscore: 0.36 mi\n", shown[1]);
		Assert.Contains("PlayGames: score 58 on leaderboard_0", shown[0]);
		Assert.Contains("LeaderboardRetryCaption: Retry", shown[1]);
		Assert.Contains("\"MapTimes_6\":0.575", GameRun.Saves(folder));

		// The rerun does not beat 0.575 km, so no new best appears and the saved value stays.
		shown = GameRun.Race(folder, "wait 35", "show");
		Assert.DoesNotContain("New best!", shown[1]);
		Assert.Contains("\"MapTimes_6\":0.575", GameRun.Saves(folder));
	}

	[Fact]
	public void EveryResultSavesSendsItsAnalyticsAndAchievementsAndShowsAnInterstitialAtTheMark() {
		string folder = Save("");
		// Each lost race counts about 16 s of play; the fourth result passes the 60 s mark.
		string[] shown = GameRun.Play(folder, GameRun.ToRace.Concat(Win).Concat(new[] { "press WonRestart", "wait 30", "press WonRestart", "wait 30",
			"press WonRestart", "wait 30" }).ToArray()).Split("> press WonRestart");
		Assert.Contains("LevelWin_1/1", shown[0]);
		Assert.Contains("achievement_3 at 100%", shown[0]);
		Assert.Contains("LevelLost_1/1\nPlayGames: achievement achievement_7 +1 steps\nPlayGames: achievement achievement_1 at 100%\n", shown[1]);
		Assert.DoesNotContain("interstitial shown", string.Concat(shown.Take(3)));
		// A loss after the win and "Race again" shows the loss's interstitial.
		Assert.Contains("InterstitialImpression/Lose/", shown[3]);
		Assert.Contains("interstitial shown", shown[3]);

		string menu = GameRun.Play(folder, "wait 1", "show");
		Assert.Contains("PlayerMoneyText: 1,750", menu);
		Assert.Contains("PlayerStarsText: 3", menu);
	}

	[Fact]
	public void AVideoOnTheResultsPaysAndSavesUpToTheSessionLimitAndClosedEarlyShowsTheError() {
		string folder = Save("");
		// The first video is closed early and pays nothing; the next four pay $500 each, so 1,250
		// + 4 × 500 = 3,250.
		string[] shown = GameRun.Race(folder, "wait 30", "show", "closevideo", "press VideoForMoney", "wait 1", "show", "press ErrorOk",
			"press VideoForMoney", "wait 1", "show", "press VideoForMoney", "wait 1", "press VideoForMoney", "wait 1", "press VideoForMoney", "wait 1", "show");
		Assert.Contains("VideoMoney: $500", shown[1]);
		Assert.Contains("DialogVideoErrorText: The video did not finish.", shown[2]);
		Assert.Contains("PlayerMoneyText: 1,250", shown[2]);
		Assert.Contains("PlayerMoneyText: 1,750", shown[3]);
		// Five videos this session (one closed early): the button stays hidden.
		Assert.Contains("PlayerMoneyText: 3,250", shown[4]);
		Assert.DoesNotContain("VideoMoney", shown[4]);
		Assert.Contains("\"PlayerCash\":3250", GameRun.Saves(folder));
	}

	[Fact]
	public void TheButtonsGoHomeThroughTheLoadingMapOrRestartForOneFuel() {
		string folder = Save(",\"PlayerFuel\":2");
		// Two fuel allow two restarts, leaving 0, so the next press asks for a video; Continue
		// then goes through LoadingMap to MapMenu.
		string[] shown = GameRun.Race(folder, "wait 30", "press WonRestart", "wait 30", "show", "press WonRestart", "wait 1", "show", "press WonContinue", "wait 0.1", "show", "wait 3", "show");
		Assert.Contains("LevelLost_1/1", shown[0].Split("press WonRestart")[1]);
		Assert.Contains("DialogFuelText: Out of fuel. Watch a video for fuel?", shown[2]);
		Assert.Contains("scene: LoadingMap", shown[3]);
		Assert.Contains("scene: MapMenu", shown[4]);
		Assert.Contains("\"PlayerFuel\":0", GameRun.Saves(folder));
	}
}
