/*
 * Plays the whole game in the way a player would and checks the map's jobs from the printed output
 * of each `show`. Save builds a save folder from JSON ints (car 0 always bought), and OnMap runs
 * the commands that reach the map, appends the test's own commands and splits the transcript at
 * every "> show". Entry 0 holds everything printed before the first show, so entry i is the output
 * of the i-th show up to the next one. Some tests also read the saved prefs afterwards through
 * GameRun.Saves.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The map's jobs, typed into the running game from its start: Splash, MainMenu, garage, play, map.</summary>
public class MapMenuTests {

	/// <summary>A save folder holding these ints (and floats) beside car 0 already bought, as after earlier play.</summary>
	static string Save(string ints, string floats = "") {
		// The ints go after "CarBo_0":1, and a comma is added only when there are any, so Save("")
		// still gives valid JSON.
		return GameRun.Saved("\"CarBo_0\":1" + (ints == "" ? "" : "," + ints), floats);
	}

	/// <summary>Opens the map from the garage's play button, types the commands and returns what each `show` printed.</summary>
	static string[] OnMap(string folder, params string[] commands) {
		// Splitting on "> show" keeps each show's output together with whatever the commands after
		// it printed, up to the next show.
		return GameRun.Play(folder, GameRun.ToMap.Concat(commands).ToArray()).Split("> show");
	}


	[Fact]
	public void MapShowsStarsAndStopsAtTheFirstUnbeatenBoss() {
		// The save holds 2 + 3 stars. Two long swipes to the left end on Level 4, the boss, and
		// ButtonNext cannot pass it.
		string[] shown = OnMap(Save("\"MapStars_0\":2,\"MapStars_1\":3"), "show",
			"swipe -900 0", "wait 2", "swipe -900 0", "wait 2", "show", "press ButtonNext", "wait 0.5", "show");
		Assert.Contains("PlayerStarsText: 5", shown[1]);
		Assert.Contains("LevelText: Level 1", shown[1]);
		Assert.Contains("LevelText: Level 4\nModeText: Boss", shown[2]);
		Assert.Contains("LevelText: Level 4", shown[3]);
	}

	[Fact]
	public void SwipeAndButtonsMoveAlongTheMapWithinItsEnds() {
		// On a new save a short swipe ends on Level 3. Three Previous presses stop at Level 1, the
		// start of the map, and Next then moves one step back to Level 2.
		string[] shown = OnMap(Save(""), "swipe -100 0", "wait 1", "show", "press ButtonPrevious", "wait 0.5", "show",
			"press ButtonPrevious", "wait 0.5", "press ButtonPrevious", "wait 0.5", "show", "press ButtonNext", "wait 0.5", "show");
		Assert.Contains("LevelText: Level 3", shown[1]);
		Assert.Contains("LevelText: Level 2", shown[2]);
		Assert.Contains("LevelText: Level 1", shown[3]);
		Assert.Contains("LevelText: Level 2", shown[4]);
	}

	[Fact]
	public void DescriptionShowsWhatIsUnpaidTimesRivalsAndTheStarsLock() {
		// With one star, levels 1 and 2 can be read and played, but level 3 needs 3 stars. The
		// press on the missing ButtonPlay only prints an error, and the run goes on to level 4.
		string[] shown = OnMap(Save("\"MapStars_0\":1"), "show", "press ButtonNext", "wait 0.5", "show",
			"press ButtonNext", "wait 0.5", "show", "press ButtonPlay", "press ButtonNext", "wait 0.5", "show");
		// First place shows $400 because the rewards follow stars already earned, as the rule test
		// checks on levelReward.
		Assert.Contains("ModeText: Race\nRewardText: 1st $400  2nd $150  3rd $0", shown[1]);
		Assert.Contains("RivalsText: Rivals: Street Kid (speed 20), Social Coupe (speed 25), City Hatch (speed 29), Road Runner (speed 34)", shown[1]);
		Assert.Contains("ModeText: Time Trial\nRewardText: 1st $600  2nd $300  3rd $120\nTimeText: 1st 0:55  2nd 0:59  3rd 1:03", shown[2]);
		Assert.Contains("LockedText: Needs 3 stars", shown[3]);
		Assert.Contains("no button ButtonPlay to press", shown[3]);
		// A boss shows a single sum and an empty time line.
		Assert.Contains("ModeText: Boss\nRewardText: $2,750\nTimeText: \nDifficultyText: Very easy\nRivalsText: Rivals: Road Runner (speed 35)", shown[4]);
	}

	[Fact]
	public void PlayUsesFuelAndStartsTheRaceAfterTheFirstControlsChoice() {
		// Without TutFirstRace, Play asks for controls first. Toggle then Accept saves PlayerGyro
		// 0, and the race starts with fuel reduced to 5.
		string first = Save("");
		string[] shown = OnMap(first, "press ButtonPlay", "show", "press ControlsToggle", "press ControlsAccept", "show");
		Assert.Contains("DialogControlsText: Choose your controls: touch or tilt", shown[1]);
		Assert.Contains("scene: LoadingRace", shown[2]);
		Assert.Contains("\"PlayerGyro\":0", GameRun.Saves(first));
		Assert.Contains("\"TutFirstRace\":1", GameRun.Saves(first));
		Assert.Contains("\"PlayerFuel\":5", GameRun.Saves(first));

		string empty = Save("\"TutFirstRace\":1,\"PlayerFuel\":0");
		// With no fuel, Play opens the fuel dialog. The watched video gives 3 fuel, and Play then
		// starts the race.
		shown = OnMap(empty, "press ButtonPlay", "show", "press FuelYes", "wait 0.5", "press ButtonPlay", "show");
		Assert.Contains("DialogFuelText: Out of fuel. Watch a video for fuel?", shown[1]);
		Assert.Contains("UnityAds: video watched", shown[1]);
		Assert.Contains("scene: LoadingRace", shown[2]);
		Assert.Contains("\"PlayerFuel\":3", GameRun.Saves(empty));

		// A video closed early: the error dialog is open, so the back key closes nothing behind it.
		shown = OnMap(Save("\"TutFirstRace\":1,\"PlayerFuel\":0"), "press ButtonPlay", "closevideo", "press FuelYes", "wait 1", "key escape", "wait 1", "show");
		Assert.Contains("scene: MapMenu\n", shown[1]);
		Assert.Contains("DialogVideoErrorText: The video did not finish.", shown[1]);
	}

	[Fact]
	public void LeaderboardButtonShowsItsBoardAndHomeAndBackReturnToTheMenu() {
		// Level 7 is a Leaderboard level once boss 3 has a star. Home goes to MainMenu, and escape
		// pressed on the map opened from the garage goes there as well.
		string[] shown = OnMap(Save("\"MapStars_3\":1,\"PlayerLevelIndex\":6"), "show", "press ButtonLeaderboard", "press ButtonHome", "wait 0.5", "show",
			"press ButtonGarage", "wait 1", "press ButtonPlay", "wait 0.5", "key escape", "wait 0.5", "show");
		Assert.Contains("LevelText: Level 7\nModeText: Leaderboard", shown[1]);
		Assert.Contains("PlayGames: showing leaderboard leaderboard_0", shown[1]);
		Assert.Contains("scene: MainMenu", shown[2]);
		Assert.Contains("scene: MainMenu", shown[3]);
	}

	[Fact]
	public void BackFromARaceTheMapIsUpToDateAndTheBossDialogLeadsToTheLeaderboardCanvas() {
		// The race is abandoned through Pause and Home. The map still reads the save: 2,000 in
		// cash and 3 + 1 stars.
		string folder = Save("\"TutFirstRace\":1,\"MapStars_0\":3,\"MapStars_3\":1,\"PlayerCash\":2000", "\"MapTimes_6\":83.47");
		string[] shown = OnMap(folder, "press ButtonPlay", "wait 4", "press Pause", "press Home", "press HomeYes", "wait 0.1", "show",
			"wait 0.6", "show", "press BossOk", "wait 0.2", "show", "press LeaderboardOk", "wait 0.2", "show");
		Assert.Contains("scene: LoadingMap", shown[1]);
		// The loading scene must show a tip that is not empty.
		Assert.Matches("TipText: \\S", shown[1]);
		Assert.Contains("scene: MapMenu\nPlayerMoneyText: 2,000\nPlayerStarsText: 4", shown[2]);
		Assert.Contains("CanvasBossText: First boss beaten! Leaderboards are open.", shown[2]);
		Assert.Contains("CanvasLeaderboardText: ", shown[3]);
		Assert.Contains("LevelText: Level 1", shown[4]);
		// All shows are joined so that the time of 83.47 s is proved to be submitted once over the
		// whole run.
		Assert.Single(Regex.Matches(string.Concat(shown), "PlayGames: score 8347 on leaderboard_0"));
		Assert.Contains("\"TutFirstBoss\":1", GameRun.Saves(folder));
	}

	[Fact]
	public void LoadingShowsATipThenTheRaceAfterHalfASecond() {
		// At 0.4 s the loading scene is still showing. By 0.6 s the race has started.
		string[] shown = OnMap(Save("\"TutFirstRace\":1"), "press ButtonPlay", "wait 0.4", "show", "wait 0.2", "show");
		Assert.Contains("scene: LoadingRace", shown[1]);
		Assert.Matches("TipText: \\S", shown[1]);
		Assert.Contains("scene: Race", shown[2]);
	}
}
