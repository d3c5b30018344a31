/*
 * Drives the built game as a separate process through GameRun.Play and reads the output, cut by
 * MainMenuTests.After into one piece per typed command. Every run enters the garage with three
 * commands first, so the test's own commands start at piece 4. Saves are written before a run and
 * read after it, and a second Play on the same folder acts as a restart. The last test instead
 * starts the host in this process, to read the objects the map scene receives.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The garage's jobs, typed into the running game.</summary>
public class GarageTests {

	/// <summary>
	/// Piece 0 is what was printed before the first command and pieces 1 to 3 are the garage entry,
	/// so the caller's first command lands at piece 4.
	/// </summary>
	private static string[] Garage(string data, params string[] commands) {
		return MainMenuTests.After(GameRun.Play(data, new string[] { "wait 0.6", "press ButtonGarage", "wait 2" }.Concat(commands).ToArray()));
	}

	[Fact]
	public void GarageFollowsTheSelectedCarAndStopsAtBothEnds() {
		// The ten extra presses push Next against the end of the list. The last show expects the
		// last car, not a wrap to the first.
		string[] nexts = Enumerable.Repeat("press ButtonNext", 10).ToArray();
		// The shows are pieces 4, 8, 11 and the last piece. Previous on car 0 stays there, so the
		// Next after it lands on car 1, as piece 8 checks.
		string[] run = Garage(MainMenuTests.Saved("\"CarBo_0\":1"), new string[] { "show", "press ButtonPrevious", "press ButtonNext", "wait 1.5", "show",
			"press ButtonNext", "wait 1.5", "show" }.Concat(nexts).Concat(new string[] { "wait 1.5", "show" }).ToArray());
		Assert.Contains("CarName: Street Kid", run[4]);
		Assert.Contains("PlayLabel: PLAY", run[4]);
		Assert.DoesNotContain("CarLock0", run[4]);
		Assert.Contains("SpeedStat: 6/30", run[4]);
		Assert.Contains("CarName: Social Coupe", run[8]);
		// Car 1 shows an invite label and no price.
		Assert.Contains("FacebookUnlockLabel", run[8]);
		Assert.DoesNotContain("CarPriceBuy", run[8]);
		Assert.Contains("ArmorStat: 9/30", run[8]);
		Assert.Contains("CarName: City Hatch", run[11]);
		Assert.Contains("CarPriceBuy: 8,000", run[11]);
		Assert.Contains("CarLock2: LOCKED", run[11]);
		Assert.DoesNotContain("PlayLabel", run[11]);
		Assert.Contains("CarName: Apex Legend", run[run.Length - 1]);
		Assert.Contains("CarPriceBuy: 170,000", run[run.Length - 1]);
	}

	[Fact]
	public void BuyingACarTakesTheMoneyAndHoldsAfterARestart() {
		// With 20,000 and no car bought, two Next presses reach car 2 at 8,000, and buying it
		// leaves 12,000. The Next after that reaches car 3, whose buy cannot be paid and opens the
		// video offer at piece 13.
		string data = MainMenuTests.Saved("\"PlayerCash\":20000");
		string[] run = Garage(data, "press ButtonNext", "press ButtonNext", "wait 1.5", "show", "press ButtonBuy", "show", "press ButtonNext", "wait 1.5", "press ButtonBuy", "show");
		Assert.DoesNotContain("TuningFace", run[7]);
		Assert.Contains("PlayLabel: PLAY", run[9]);
		Assert.Contains("PlayerMoneyText: 12,000", run[9]);
		Assert.Contains("TuningFace: tuning", run[9]);
		Assert.Contains("DialogText: Watch a video and win $500", run[13]);
		Assert.Contains("\"CarBo_2\":1", GameRun.Saves(data));

		// The second run on the same folder opens on the bought car, with the money kept.
		string[] restart = Garage(data, "show");
		Assert.Contains("CarName: City Hatch", restart[4]);
		Assert.Contains("PlayLabel: PLAY", restart[4]);
		Assert.DoesNotContain("CarLock2", restart[4]);
		Assert.Contains("PlayerMoneyText: 12,000", restart[4]);

		// Opened on a car too dear: the buy button still works for a cheaper one.
		data = MainMenuTests.Saved("\"CarBo_0\":1,\"PlayerCarIndex\":3,\"PlayerCash\":9000");
		// Opened on car 3, Previous selects car 2: 9,000 minus 8,000 leaves 1,000.
		run = Garage(data, "press ButtonPrevious", "wait 1.5", "press ButtonBuy", "show");
		Assert.Contains("CarName: City Hatch", run[7]);
		Assert.Contains("PlayLabel: PLAY", run[7]);
		Assert.Contains("PlayerMoneyText: 1,000", run[7]);
	}

	[Fact]
	public void UpgradesShowPriceAndPreviewAndFillUpToThree() {
		// Each speed step costs 150 here. 320 goes to 170 after one buy and to 20 after the next,
		// which reaches the limit of 3.
		string data = MainMenuTests.Saved("\"PlayerCash\":320, \"CarBo_0\":1, \"CarUpSp_0\":1");
		// Piece 11 is a tap on speed at its limit, which shows no price. Piece 14 follows a nitro
		// buy that 20 cannot pay.
		string[] run = Garage(data, "tap Speed0", "show", "press ButtonBuyPart", "show", "press ButtonBuyPart", "show", "tap Speed0", "show", "tap Nitro0", "press ButtonBuyPart", "show");
		Assert.Contains("CarPriceBuy: 150", run[5]);
		Assert.Contains("SpeedStat: 7/30 (9)", run[5]);
		Assert.Contains("PlayerMoneyText: 170", run[7]);
		Assert.Contains("UpgradeSpeed: 2/3", run[7]);
		Assert.Contains("UpgradeSpeed: 3/3", run[9]);
		Assert.Contains("PlayerMoneyText: 20", run[9]);
		Assert.DoesNotContain("CarPriceBuy", run[9]);
		Assert.DoesNotContain("CarPriceBuy", run[11]);
		Assert.Contains("DialogText: Watch a video and win $500", run[14]);
		Assert.Contains("\"CarUpSp_0\":3", GameRun.Saves(data));
		// The pattern ends at a comma or a space, so a larger number beginning with 20 does not
		// match.
		Assert.Matches("\"PlayerCash\":20[,\\s]", GameRun.Saves(data));
	}

	[Fact]
	public void PaintAppliesUnlockedColoursAndSellsLockedOnesForAHundred() {
		// Slot 1 applies with no price. On the next run slot 5 costs 100 and leaves 50, so slot 6
		// cannot be paid.
		string data = MainMenuTests.Saved("\"PlayerCash\":150, \"CarBo_0\":1");
		string[] run = Garage(data, "press ButtonTuning", "wait 0.6", "show", "tap Color0_1", "show");
		Assert.Contains("TuningFace: paint", run[6]);
		Assert.DoesNotContain("ColorPriceBuy", run[8]);
		Assert.Contains("\"CarColor_0\":1", GameRun.Saves(data));

		run = Garage(data, "press ButtonTuning", "wait 0.6", "tap Color0_5", "show", "press ButtonBuyColor", "show", "tap Color0_6", "press ButtonBuyColor", "show");
		Assert.Contains("ColorPriceBuy: 100", run[7]);
		Assert.Contains("PlayerMoneyText: 50", run[9]);
		Assert.DoesNotContain("ColorPriceBuy", run[9]);
		Assert.Contains("DialogText: Watch a video and win $500", run[12]);
		string saved = GameRun.Saves(data);
		Assert.Contains("\"CarColor_0\":5", saved);
		// Only the bought slot is saved unlocked.
		Assert.Contains("\"CarColorLocked0_5\":0", saved);
		Assert.Contains("\"CarColorLocked0_6\":1", saved);
	}

	[Fact]
	public void FacebookInviteOfTwoFriendsUnlocksCarOne() {
		string data = GameRun.NewDataFolder();
		GameRun.Play(data, "wait 0.6", "friends 2", "press ButtonShareFacebook");
		Assert.Contains("\"CarBo_1\":1", GameRun.Saves(data));

		// Piece 6 follows the first Yes with no friend count typed. Piece 13 follows the back key
		// after one friend. Piece 19 follows three friends.
		string[] run = Garage(MainMenuTests.Saved("\"PlayerCarIndex\":1"), "show", "press ButtonFacebookUnlock", "press Yes", "wait 0.1", "show",
			"press ButtonFacebookUnlock", "friends 1", "press Yes", "key escape", "show", "press Ok", "press ButtonFacebookUnlock", "friends 3", "press Yes", "wait 1", "show");
		Assert.Contains("FacebookUnlockLabel", run[4]);
		Assert.DoesNotContain("CarPriceBuy", run[4]);
		// A cancelled invite invites nobody: no dialog, nothing counted.
		Assert.Contains("Facebook: invite cancelled\nAnalytics: BehaviourInteraction/General/FacebookInviteCar/0", run[6]);
		Assert.DoesNotContain("DialogText", run[8]);
		// The error dialog is open: the back key does not leave the garage behind it.
		Assert.Contains("CarName: Social Coupe", run[13]);
		Assert.Contains("DialogText: Invite at least two friends to unlock this car.", run[13]);
		Assert.Contains("CarName: Social Coupe", run[19]);
		Assert.Contains("PlayLabel: PLAY", run[19]);
	}

	/// <summary>In this process, to read the object the map gets: the host's commands on the host's scenes.</summary>
	[Fact]
	public void PlayHandsTheCarToTheRaceAndTheLeaderboardButtonOpensItsLevel() {
		// Car 2 is bought and selected, with colour 4 and two speed upgrades.
		GameRun.StartHost(MainMenuTests.Saved("\"CarBo_0\":1, \"CarBo_2\":1, \"CarColor_0\":0, \"CarColor_2\":4, \"CarUpSp_2\":2, \"PlayerCarIndex\":2, \"MapStars_3\":1"));
		GameRun.Type("wait 0.6", "press ButtonGarage", "wait 2");
		// The colour is read before Play changes the scene.
		Color paint = GameObject.Find("GarageManager").GetComponent<PaintObjectScript>().carColorMain[4];
		Host.Command("press ButtonPlay");
		SceneTransitionOptions car = GameObject.FindWithTag("SceneTransitionOptions").GetComponent<SceneTransitionOptions>();
		Assert.Equal("MapMenu", Application.loadedLevelName);
		Assert.Equal(2, car.CarIndex);
		// The base of 0.29 plus 2 upgrades at 0.05 each gives 0.39, compared to four decimal
		// places.
		Assert.Equal(0.29f + 2 * 0.05f, car.CarSpeed, 4);
		Assert.Equal(0.28f, car.CarArmor, 4);
		Assert.Equal((Color32)paint, car.CarColor);

		// Host.Start is called without StartHost, so the statics and prefs from the first part are
		// kept.
		Host.Start();
		GameRun.Type("wait 0.6", "press ButtonPrevious", "press ButtonPrevious", "wait 1.5", "press ButtonCarLeaderboard");
		Assert.Equal("MapMenu", Application.loadedLevelName);
		Assert.Equal(6, PlayerPrefsManager.PlayerLevelIndex);
	}
}
