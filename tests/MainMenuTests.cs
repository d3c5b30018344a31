/*
 * Runs the built game as a separate process, types commands into it, and checks the printed output
 * and the save file left afterwards. Saved writes a save folder with given ints and strings. Stamp
 * writes a clock value a set number of seconds in the past. After cuts the output into one piece
 * per command, so each show's result is found by its command's position. The offer-wall test
 * serves its list over HTTP on a local port, whose address reaches the game as an environment
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The start and the main menu's jobs, typed into the running game.</summary>
public class MainMenuTests {

	/// <summary>A save folder as after earlier play: these ints ("key": value, ...) and strings.</summary>
	public static string Saved(string ints, string strings = "") {
		return GameRun.Saved(ints, "", strings);
	}

	/// <summary>A saved clock stamp, seconds ago.</summary>
	public static string Stamp(string key, double secondsAgo) {
		// The value is UTC ticks stored as a string. A stamp 100 s old leaves 500 s of the
		// ten-minute fuel wait, which is 08:20.
		return "\"" + key + "\":\"" + DateTime.UtcNow.AddSeconds(-secondsAgo).Ticks + "\"";
	}

	/// <summary>What the game printed after each command, by the command's position.</summary>
	public static string[] After(string output) {
		// Each command is echoed after "> " at the start of a line. Piece 0 is the output before
		// the first command, and piece n follows command n.
		return output.Split("\n> ");
	}


	[Fact]
	public void StartOpensSplashThenMainMenuAndRemembersTheFirstRun() {
		string data = GameRun.NewDataFolder();
		// Pieces 1, 3 and 5 are the three shows: Splash at 0 s and 0.3 s, MainMenu after 0.6 s.
		// The first run shows no interstitial. The second run on this folder shows one before any
		// command, at piece 0.
		string[] first = After(GameRun.Play(data, "show", "wait 0.3", "show", "wait 0.3", "show"));
		Assert.Contains("scene: Splash", first[1]);
		Assert.DoesNotContain("AdText", first[1]);
		Assert.Contains("scene: Splash", first[3]);
		Assert.Contains("scene: MainMenu", first[5]);
		Assert.Contains("VideoMoneyText: $500", first[5]);
		Assert.Contains("PlayGames: signed in", first[0]);
		Assert.DoesNotContain("interstitial shown", string.Concat(first));
		Assert.Contains("\"loadedForFirstTime\":1", GameRun.Saves(data));

		string[] second = After(GameRun.Play(data, "show"));
		Assert.Contains("interstitial shown", second[0]);
		Assert.Contains("AdText: Advertisement", second[1]);
	}

	[Fact]
	public void MainMenuShowsMoneyStarsFuelGiftTitleAndMusic() {
		// 3 + 2 stars make 5, and 3 fuel units draw 3 bars. The remaining wait is matched as 07 or
		// 08 minutes. The title starts at -900 and reaches 0 two seconds later.
		string data = Saved("\"PlayerCash\":4321, \"MapStars_0\":3, \"MapStars_1\":2, \"PlayerFuel\":3", Stamp("FuelStamp", 100));
		string[] shows = After(GameRun.Play(data, "wait 0.6", "show", "wait 2", "show"));
		Assert.Contains("TitlePosition: -900,0", shows[2]);
		Assert.Contains("PlayerMoneyText: 4,321", shows[2]);
		Assert.Contains("PlayerStarsText: 5", shows[2]);
		Assert.Equal(3, Regex.Matches(shows[2], "FuelBar\\d: #").Count);
		Assert.Matches("FuelTimeLeft: 0[78]:\\d\\d", shows[2]);
		Assert.Contains("GiftTime: READY!", shows[2]);
		Assert.Contains("MusicPlaying: playing", shows[2]);
		Assert.Matches("SongTitle: (Midnight Run|Redline|City Lights)", shows[2]);
		Assert.Matches("SongAuthor: \\w", shows[2]);
		Assert.Contains("TitlePosition: 0,0", shows[4]);
	}

	[Fact]
	public void OptionsShowEachToggleAcceptSavesAndCancelPutsBack() {
		string data = GameRun.NewDataFolder();
		// The shows are pieces 3, 7, 9 and 15. Sound and Tilt are pressed and then cancelled, so
		// at 15 they read on again.
		string[] run = After(GameRun.Play(data, "wait 0.6", "press ButtonOptions", "show", "press Music", "press Vibration", "press Kmh", "show",
			"press Accept", "show", "press ButtonOptions", "press Sound", "press Tilt", "press Cancel", "press ButtonOptions", "show"));
		Assert.Contains("MusicState: on", run[3]);
		Assert.Contains("VibrationState: off", run[3]);
		Assert.Contains("MusicState: off", run[7]);
		Assert.Contains("VibrationState: on", run[7]);
		Assert.Contains("KmhState: on", run[7]);
		Assert.Contains("MusicPlaying: silent", run[9]);
		Assert.Contains("SoundState: on", run[15]);
		Assert.Contains("TiltState: on", run[15]);
		Assert.Contains("\"PlayerMusic\":0", GameRun.Saves(data));

		// After the restart, music is saved off, so no song is shown. Music then Cancel keeps it
		// silent at piece 7; Music then Accept plays at piece 11.
		string[] restart = After(GameRun.Play(data, "wait 0.6", "show", "press ButtonOptions", "show", "press Music", "press Cancel", "show",
			"press ButtonOptions", "press Music", "press Accept", "show"));
		Assert.Contains("MusicPlaying: silent", restart[2]);
		Assert.DoesNotContain("SongTitle", restart[2]);
		Assert.Contains("VibrationState: on", restart[4]);
		Assert.Contains("KmhState: on", restart[4]);
		Assert.Contains("MusicPlaying: silent", restart[7]);
		Assert.Contains("MusicPlaying: playing", restart[11]);
		Assert.Contains("SongTitle: ", restart[11]);
	}

	[Fact]
	public void BackKeyAsksToQuitOnTheMenuAndLeavesTheGarage() {
		string output = GameRun.Play(GameRun.NewDataFolder(), "wait 0.6", "key escape", "show", "press No", "show",
			"press ButtonGarage", "wait 2", "key escape", "wait 2", "show", "key escape", "press Yes", "show");
		string[] run = After(output);
		Assert.Contains("DialogText: Do you want to leave the game?", run[3]);
		Assert.DoesNotContain("DialogText", run[5]);
		Assert.Contains("GiftTime: READY!", run[10]);
		Assert.DoesNotContain("CarName", run[10]);
		Assert.Contains("Application.Quit", run[12]);
		// After Yes the game has quit, so the last show never prints and the output splits into 13
		// pieces.
		Assert.Equal(13, run.Length);
	}

	[Fact]
	public void GiftPaysOnCloseAndDoublesOnlyForAWatchedVideo() {
		// 6 stars give a $1,200 gift. Money of 2,450 is the 1,250 at the start plus 1,200,
		// credited on CloseGift.
		string data = Saved("\"MapStars_0\":3, \"MapStars_1\":3");
		// closevideo before DoubleGift ends that video unwatched, so the gift stays at $1,200 and
		// an error dialog opens.
		string[] run = After(GameRun.Play(data, "wait 0.6", "press ButtonGift", "show", "press Gift", "wait 1", "show", "closevideo", "press DoubleGift",
			"show", "press Ok", "press CloseGift", "show", "press ButtonGift", "show"));
		Assert.Contains("GiftTitle: A gift for you!", run[3]);
		Assert.DoesNotContain("GiftMoney", run[3]);
		Assert.Contains("GiftMoney: $1,200", run[6]);
		Assert.Contains("DialogText: The video was not watched to the end.", run[9]);
		Assert.Contains("GiftMoney: $1,200", run[9]);
		Assert.Contains("PlayerMoneyText: 2,450", run[12]);
		Assert.Matches("GiftTime: 11:59:\\d\\d", run[12]);
		Assert.DoesNotContain("GiftTitle", run[14]);
		Assert.Contains("\"PlayerCash\":2450", GameRun.Saves(data));
		Assert.Contains("\"GiftStamp\"", GameRun.Saves(data));

		// With no stars, the $1,000 minimum is doubled by a watched video: 1,250 + 2,000 = 3,250.
		string[] doubled = After(GameRun.Play(Saved(""), "wait 0.6", "press ButtonGift", "press Gift", "wait 1", "press DoubleGift", "show", "press CloseGift", "show"));
		Assert.Contains("GiftMoney: $2,000", doubled[6]);
		Assert.Contains("PlayerMoneyText: 3,250", doubled[8]);
	}

	[Fact]
	public void FuelWindowRefillsFourUnitsUpToFullForAWatchedVideo() {
		// 1 unit plus 4 makes 5, and the unwatched video adds nothing. Another 4 is capped at 6,
		// which shows FULL and removes the FreeGas button by piece 15.
		string data = Saved("\"PlayerFuel\":1", Stamp("FuelStamp", 100));
		string[] run = After(GameRun.Play(data, "wait 0.6", "press ButtonFuel", "show", "press FreeGas", "press Yes", "show",
			"press FreeGas", "closevideo", "press Yes", "show", "press Ok", "press FreeGas", "press Yes", "show", "press FreeGas"));
		Assert.Matches("FuelWindowTime: 0[78]:\\d\\d", run[3]);
		Assert.Single(Regex.Matches(run[3], "FuelUnit\\d"));
		Assert.Equal(5, Regex.Matches(run[6], "FuelUnit\\d").Count);
		Assert.Contains("DialogText: The video was not watched to the end.", run[10]);
		Assert.Equal(5, Regex.Matches(run[10], "FuelUnit\\d").Count);
		Assert.Equal(6, Regex.Matches(run[14], "FuelUnit\\d").Count);
		Assert.Contains("FuelWindowTime: FULL", run[14]);
		Assert.Contains("no button FreeGas", run[15]);
		Assert.Contains("\"PlayerFuel\":6", GameRun.Saves(data));
	}

	[Fact]
	public void VideoForMoneyPaysStarsTimesTheMultiplier() {
		string data = Saved("\"MapStars_0\":3, \"MapStars_1\":3, \"MapStars_2\":3, \"MapStars_3\":3");
		// 12 stars × 50 make $600, and 1,250 + 600 = 1,850. The second video, closed unwatched,
		// adds nothing.
		string[] run = After(GameRun.Play(data, "wait 0.6", "show", "press VideoForMoney", "show", "closevideo", "press VideoForMoney", "wait 0.1", "show"));
		Assert.Contains("VideoMoneyText: $600", run[2]);
		Assert.Contains("PlayerMoneyText: 1,850", run[4]);
		Assert.Contains("DialogText: The video was not watched to the end.", run[8]);
		Assert.Contains("PlayerMoneyText: 1,850", run[8]);
		Assert.Contains("\"PlayerCash\":1850", GameRun.Saves(data));
	}

	[Fact]
	public void ShareLeaderboardsAndAchievementsGoToThePlatform() {
		string output = GameRun.Play(GameRun.NewDataFolder(), "wait 0.6", "press ButtonShareGeneral", "press ButtonLeaderboards", "press ButtonAchievements");
		Assert.Contains("Share: Awesome title - Come play this great game!", output);
		Assert.Contains("PlayGames: showing all leaderboards", output);
		Assert.Contains("PlayGames: showing achievements", output);
	}

	[Fact]
	public void MoreGamesListsTheOffersReadOverHttp() {
		using (HttpListener server = new HttpListener()) {
			string address = OfferWallServer(server);
			Dictionary<string, string> list = new Dictionary<string, string> { { "OFFERWALL_URL", address + "list" } };
			// Piece 4 lists both offers with their icon sizes. Pressing the first clone (piece 5)
			// opens its store link and logs it, and the back key closes the window.
			string[] run = After(GameRun.Play(GameRun.NewDataFolder(), list, "wait 0.6", "press ButtonMore", "wait 0.1", "show", "press Offer(Clone)", "key escape", "show"));
			Assert.Contains("OfferTitle: Drift King", run[4]);
			Assert.Contains("OfferDescription: Race on two wheels", run[4]);
			Assert.Equal(2, Regex.Matches(run[4], "OfferIconSize: 64x48").Count);
			Assert.Contains("OpenURL: market://details?id=com.example.drift", run[5]);
			Assert.Contains("Analytics: BehaviourInteraction/OfferWall/com.example.drift/1", run[5]);
			Assert.DoesNotContain("Offer", run[7]);
			Assert.DoesNotContain("DialogText", run[7]);

			// Left open when the scene changed, the window opens again on the next visit.
			string[] again = After(GameRun.Play(GameRun.Saved(GameRun.Played), list, "wait 0.6", "press ButtonMore", "wait 0.1", "press ButtonGarage", "wait 1", "press ButtonPlay",
				"wait 0.5", "press ButtonHome", "wait 2", "press ButtonMainMenu", "wait 2", "press ButtonMore", "wait 0.1", "show"));
			Assert.Contains("OfferTitle: Drift King", again[14]);

			// An empty list and a 404 both leave no offers shown, yet the impression is logged by
			// piece 3.
			foreach (string wrong in new string[] { "empty", "missing" }) {
				list["OFFERWALL_URL"] = address + wrong;
				string[] closed = After(GameRun.Play(GameRun.NewDataFolder(), list, "wait 0.6", "press ButtonMore", "wait 0.1", "show"));
				Assert.DoesNotContain("Offer", closed[4]);
				Assert.Contains("Analytics: InterstitialImpression/Offerwall/", closed[3]);
			}
		}
	}

	/// <summary>Serves the offer list (two offers), an empty list and the icon on a free local port; returns its address.</summary>
	private static string OfferWallServer(HttpListener server) {
		// Port 0 makes the system pick a free port. The probe is then stopped so the HttpListener
		// can bind to it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server.Prefixes.Add(address);
		server.Start();
		// The doubled braces come out of string.Format as single braces of the JSON.
		string offer = "{{\"ICON\":\"" + address + "icon.png\",\"TITLE\":\"{0}\",\"DESCRIPTION\":\"{1}\",\"ID\":\"{2}\"}}";
		Dictionary<string, byte[]> files = new Dictionary<string, byte[]> {
			{ "/list", Encoding.UTF8.GetBytes("{\"offerwall\":[" + string.Format(offer, "Drift King", "Slide through the city", "com.example.drift") + ","
				+ string.Format(offer, "Moto Rush", "Race on two wheels", "com.example.moto") + "]}") },
			{ "/empty", Encoding.UTF8.GetBytes("{\"offerwall\":[]}") },
			{ "/icon.png", new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 48, 8, 2, 0, 0, 0 } }
		};
		// Answers one request at a time. When the using block disposes the listener, GetContext
		// throws, which ends the task.
		Task.Run(() => {
			while (server.IsListening) {
				HttpListenerContext context;
				try {
					context = server.GetContext();
				} catch (HttpListenerException) {
					return;
				} catch (ObjectDisposedException) {
					return;
				}
				byte[] body;
				context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
				context.Response.OutputStream.Write(body ?? new byte[0]);
				context.Response.Close();
			}
		});
		return address;
	}
}
