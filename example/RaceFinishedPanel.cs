/*
 * Builds the end-of-race UI under the canvas and fills every reference UIFinalManager reads. There
 * is one panel per outcome (boss, leaderboard, race and time trial), each with its texts, and the
 * race and trial panels also get a slider and three stars. Button rows call GUIManager methods.
 * That GUIManager is fetched from gameController, so it must already be added there before this
 * runs, or creating the click delegates fails. Every outcome panel, every row and the video reward
 * button start inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// The Race scene's finished panel ("UIFinishedRace" with UIFinalManager): the objects
/// UIFinalManager and GUIManager use, with each outcome's button rows wired to GUIManager.
/// </summary>
public static class RaceFinishedPanel {

	/// <summary>Makes the panel under the canvas; it must wake before GUIManager hides it.</summary>
	public static UIFinalManager BuildFinishedPanel(GameObject canvas, GameObject gameController, DistanceControl distance) {
		// The root panel stays active; only the children made through Panel start hidden.
		GameObject panel = B.Object("UIFinishedRace", canvas);
		UIFinalManager final = panel.AddComponent<UIFinalManager>();
		final.gameController = gameController;
		final.distanceControl = distance;
		B.Text("PlayerMoneyText", panel);
		B.Text("PlayerStarsText", panel);
		// Passing null for the no button and for the nested error dialog leaves this dialog with
		// the single ErrorOk button.
		final.canvasVideoError = RacePrefabs.Dialog("DialogVideoError", DialogType.Default, "The video did not finish.", "ErrorOk", null, null);

		final.panelBoss = Panel(panel, "PanelBoss");
		final.panelBoss_winObjectTextWin = B.Text("BossWon", final.panelBoss, "Boss beaten!").gameObject;
		final.panelBoss_winObjectTextLose = B.Text("BossLost", final.panelBoss, "Boss lost").gameObject;
		final.panelBoss_textReward = B.Text("BossReward", final.panelBoss);
		final.panelBoss_imageLaurel = B.Image("BossLaurel", final.panelBoss);

		final.panelLeaderboard = Panel(panel, "PanelLeaderboard");
		final.panelLeaderboard_newHighscoreObject = B.Text("NewHighscore", final.panelLeaderboard, "New best!").gameObject;
		final.panelLeaderboard_textScore = B.Text("Score", final.panelLeaderboard);
		final.panelLeaderboard_textHighscore = B.Text("Highscore", final.panelLeaderboard);

		final.panelRace = Panel(panel, "PanelRace");
		final.panelRace_wastedObject = B.Text("Wasted", final.panelRace, "Wasted!").gameObject;
		final.panelRace_position = B.Text("Place", final.panelRace);
		final.panelRace_subPosition = B.Text("PlaceSuffix", final.panelRace);
		final.panelRace_textRewardFirst = B.Text("RaceRewardFirst", final.panelRace);
		final.panelRace_textRewardSecond = B.Text("RaceRewardSecond", final.panelRace);
		final.panelRace_textRewardThird = B.Text("RaceRewardThird", final.panelRace);
		final.panelRace_slider = B.Object("RaceSlider", final.panelRace).AddComponent<Slider>();
		// The stars get 3, 2 and 1 sprites for first, second and third place.
		final.panelRace_starFirstObject = Star(final.panelRace, "RaceStarFirst", 3);
		final.panelRace_starSecondObject = Star(final.panelRace, "RaceStarSecond", 2);
		final.panelRace_starThirdObject = Star(final.panelRace, "RaceStarThird", 1);

		final.panelTimeTrial = Panel(panel, "PanelTimeTrial");
		final.panelTimeTrial_textTime = B.Text("TrialTime", final.panelTimeTrial);
		final.panelTimeTrial_textTimeFirst = B.Text("TrialTimeFirst", final.panelTimeTrial);
		final.panelTimeTrial_textTimeSecond = B.Text("TrialTimeSecond", final.panelTimeTrial);
		final.panelTimeTrial_textTimeThird = B.Text("TrialTimeThird", final.panelTimeTrial);
		final.panelTimeTrial_textRewardFirst = B.Text("TrialRewardFirst", final.panelTimeTrial);
		final.panelTimeTrial_textRewardSecond = B.Text("TrialRewardSecond", final.panelTimeTrial);
		final.panelTimeTrial_textRewardThird = B.Text("TrialRewardThird", final.panelTimeTrial);
		final.panelTimeTrial_slider = B.Object("TrialSlider", final.panelTimeTrial).AddComponent<Slider>();
		final.panelTimeTrial_starFirstObject = Star(final.panelTimeTrial, "TrialStarFirst", 3);
		final.panelTimeTrial_starSecondObject = Star(final.panelTimeTrial, "TrialStarSecond", 2);
		final.panelTimeTrial_starThirdObject = Star(final.panelTimeTrial, "TrialStarThird", 1);

		// The rows of each outcome: go on (home to the map), or race again for one fuel.
		GUIManager gui = gameController.GetComponent<GUIManager>();
		// Each row is its own hidden panel; Continue and Map both call ButtonPressHome, so those
		// buttons act alike and only their captions differ.
		final.buttonsWon = Panel(panel, "ButtonsWon");
		Row(final.buttonsWon, "WonContinue", "Continue", gui.ButtonPressHome);
		Row(final.buttonsWon, "WonRestart", "Race again", gui.ButtonPressRestart);
		final.buttonsLost = Panel(panel, "ButtonsLost");
		Row(final.buttonsLost, "LostHome", "Map", gui.ButtonPressHome);
		Row(final.buttonsLost, "LostRetry", "Retry", gui.ButtonPressRestart);
		final.buttonsLeaderboard = Panel(panel, "ButtonsLeaderboard");
		Row(final.buttonsLeaderboard, "LeaderboardHome", "Map", gui.ButtonPressHome);
		Row(final.buttonsLeaderboard, "LeaderboardRetry", "Retry", gui.ButtonPressRestart);
		// Only the leaderboard row has a third button.
		Row(final.buttonsLeaderboard, "LeaderboardScores", "Scores", gui.ButtonPressLeaderboard);
		// The video button hangs off the root panel rather than a row, and is hidden only after
		// its money text child is made.
		final.buttonVideoForMoney = B.Button("VideoForMoney", panel, final.ButtonShowVideoReward).gameObject;
		final.buttonVideoTextMoney = B.Text("VideoMoney", final.buttonVideoForMoney);
		final.buttonVideoForMoney.SetActive(false);
		return final;
	}

	/// <summary>
	/// The child is created deactivated, so everything later added under it stays hidden until the
	/// panel itself is activated.
	/// </summary>
	static GameObject Panel(GameObject parent, string name) {
		GameObject g = B.Object(name, parent);
		g.SetActive(false);
		return g;
	}

	/// <summary>A button of an outcome's row, with its caption for `show`.</summary>
	static void Row(GameObject row, string name, string caption, System.Action onClick) {
		// The caption is a child of the button, named after it with Caption appended, e.g.
		// WonContinueCaption.
		B.Text(name + "Caption", B.Button(name, row, onClick).gameObject, caption);
	}

	/// <summary>A star with its StarSpriteN children, dark until lit.</summary>
	static GameObject Star(GameObject parent, string name, int sprites) {
		GameObject star = B.Object(name, parent);
		star.AddComponent<RectTransform>();
		for (int i = 0; i < sprites; i++) {
			// Each sprite is tinted dark grey, 0.3 on every colour channel.
			B.Image("StarSprite" + i, star).color = new Color(0.3f, 0.3f, 0.3f);
		}
		return star;
	}
}
