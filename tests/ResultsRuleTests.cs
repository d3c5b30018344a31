using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the finished-race screen rests on, in a race entered through the host in this
/// process, with the race's end given the finishing order wanted.
/// </summary>
public class ResultsRuleTests {


	/// <summary>Into the selected level's race from the game's start; the race's GUIManager.</summary>
	static GUIManager Enter(string ints, string floats = "") {
		GameRun.StartHost(GameRun.Saved(GameRun.Played + ints, floats));
		GameRun.Type(GameRun.ToRace.Concat(new[] { "wait 7" }).ToArray());
		return GameObject.Find("GameController").GetComponent<GUIManager>();
	}

	/// <summary>The race ends with the player at this place (0 first) and this result; then 5 s pass.</summary>
	static void End(GUIManager gui, int place, int result) {
		gui.uiFinalManager.distanceControl.SituationRaceFinished.Clear();
		for (int i = 0; i < 5; i++) {
			gui.uiFinalManager.distanceControl.SituationRaceFinished.Add(i == place ? -1 : i);
		}
		GamePlayController.IsGameEnded = true;
		gui.FinishedGame(result);
		Host.Command("wait 5");
	}

	[Fact]
	public void ARaceOrTrialPaysOnlyTheTiersAboveTheStarsAlreadyEarned() {
		End(Enter(",\"MapStars_0\":2"), 0, 0);
		Assert.Equal(1250 + 250, PlayerPrefsManager.PlayerMoney);
		Assert.Equal(3, PlayerPrefsManager.LevelStars[0]);

		End(Enter(",\"MapStars_0\":2"), 2, 0);
		Assert.Equal(1250, PlayerPrefsManager.PlayerMoney);
		Assert.Equal(2, PlayerPrefsManager.LevelStars[0]);

		End(Enter(",\"MapStars_0\":1"), 1, 0);
		Assert.Equal(1250 + 150, PlayerPrefsManager.PlayerMoney);
		Assert.Equal(2, PlayerPrefsManager.LevelStars[0]);
	}

	[Fact]
	public void TheBossRewardIsPaidOnceAndOnlyForFirstPlaceNotWasted() {
		End(Enter(",\"PlayerLevelIndex\":3,\"MapStars_3\":1"), 0, 0);
		Assert.Equal(1250, PlayerPrefsManager.PlayerMoney);
		Assert.Equal(1, PlayerPrefsManager.LevelStars[3]);

		End(Enter(",\"PlayerLevelIndex\":3"), 0, 1);
		Assert.Equal(1250, PlayerPrefsManager.PlayerMoney);
		Assert.Equal(0, PlayerPrefsManager.LevelStars[3]);

		End(Enter(",\"PlayerLevelIndex\":3"), 1, 0);
		Assert.Equal(0, PlayerPrefsManager.LevelStars[3]);
	}

	[Fact]
	public void OnlyALongerDistanceIsANewBest() {
		GUIManager gui = Enter(",\"MapStars_3\":1,\"PlayerLevelIndex\":6", "\"MapTimes_6\":5");
		End(gui, 0, 2);
		Assert.Equal(5f, PlayerPrefsManager.LevelTime[6]);
		Assert.False(gui.uiFinalManager.panelLeaderboard_newHighscoreObject.activeSelf);
		Assert.Equal("5.00 km", gui.uiFinalManager.panelLeaderboard_textHighscore.text);
	}

	[Fact]
	public void TheVideoButtonStaysHiddenOnceTheSessionsVideosAreUsed() {
		GUIManager gui = Enter("");
		PlayerPrefsManager.videosMoneyActual = PlayerPrefsManager.videosMoneyPerSession;
		End(gui, 4, 0);
		Assert.False(gui.uiFinalManager.buttonVideoForMoney.activeSelf);

		gui = Enter("");
		PlayerPrefsManager.videosMoneyActual = PlayerPrefsManager.videosMoneyPerSession - 1;
		End(gui, 4, 0);
		Assert.True(gui.uiFinalManager.buttonVideoForMoney.activeSelf);
		PlayerPrefsManager.videosMoneyActual = 0;
	}
}
