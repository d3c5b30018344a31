/*
 * Sets up the engine object the Splash scene starts from. It puts the engine script and its
 * sibling service scripts on one GameObject and gives them hard-coded inspector values. An
 * environment variable can then override any public field of the engine, ads or play-services
 * script. Settings runs after the hard-coded assignments, so its values win. Finally the splash
 * screen is built, and the song box prefab is registered as a resource.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// Builds the Splash scene: PribevoEngine with its sibling services (kept by its own
/// DontDestroyOnLoad), every system on unless PRIBEVO_SETTINGS says otherwise, and the splash
/// screen that loads MainMenu; registers the song box.
/// </summary>
public static class SplashScene {

	public static void Build() {
		GameObject engineObject = B.Object("PribevoEngine");
		engineObject.AddComponent<FacebookMainScript>();
		PribevoEngine engine = engineObject.AddComponent<PribevoEngine>();
		// Only a non-empty variable replaces offerwallURL; otherwise the field keeps the value the
		// component starts with.
		string offerwall = Environment.GetEnvironmentVariable("OFFERWALL_URL");
		if (!string.IsNullOrEmpty(offerwall)) {
			engine.offerwallURL = offerwall;
		}
		engine.underTesting = false;
		engine.enableAnalytics = true;
		engine.facebookLoginAtStart = true;

		PribevoEngineComplement complement = engineObject.AddComponent<PribevoEngineComplement>();
		complement.prefabOfferWall = OfferWall();
		complement.prefabEventSystem = B.Prefab("EventSystem");
		complement.prefabLikeWindow = RateWindow("LikeWindow", false, "Do you like the game?", "Yes", "No");
		complement.prefabRateWindow = RateWindow("RateWindow", true, "Would you rate the game in the store?", "Rate", "Later");
		engineObject.AddComponent<PribevoEngineSocial>();

		PribevoEngineAds ads = engineObject.AddComponent<PribevoEngineAds>();
		ads.versionNumber = 1;
		ads.initBannerSystem = true;
		ads.bannerProviderSelected = BannerProvider.Admob;
		ads.bannerAdmobID = "admob-banner";
		ads.initInterstitialSystem = true;
		ads.interstitialAdmobID = "admob-interstitial";
		ads.interstitialUnityAdsID = "unityads-game";
		ads.interstitialFacebookID = "audience-interstitial";
		// A matching setting replaces this whole array, not single entries.
		ads.interstitialProviderOrder = new InterstitialProvider[] { InterstitialProvider.Admob, InterstitialProvider.StartApp, InterstitialProvider.UnityAds, InterstitialProvider.FbAudienceNetwork, InterstitialProvider.AppLovin };
		ads.showInterstitialOnStart = true;
		ads.showInterstitialOnExit = true;
		ads.showInterstitialOnEmptyOfferWall = true;
		ads.initVideoRewardSystem = true;
		ads.videoRewardProviderOrder = new VideoRewardProvider[] { VideoRewardProvider.UnityAds, VideoRewardProvider.AppLovin };

		PribevoEngineAnalytics analytics = engineObject.AddComponent<PribevoEngineAnalytics>();
		analytics.googleAnalytics = engineObject.AddComponent<GoogleAnalyticsV4>();

		PribevoEngineGooglePlayGames playGames = engineObject.AddComponent<PribevoEngineGooglePlayGames>();
		playGames.initServices = true;
		// The ids are generated: leaderboard_0 to leaderboard_11 and achievement_0 to
		// achievement_10.
		playGames.leaderboardID = Ids("leaderboard_", 12);
		playGames.achivementsID = Ids("achievement_", 11);
		Settings(Environment.GetEnvironmentVariable("PRIBEVO_SETTINGS"), engine, ads, playGames);

		GameObject canvas = B.Object("SplashCanvas");
		GameObject splash = B.Object("SplashScreen", canvas);
		splash.AddComponent<SplashScreen>().adText = B.Text("AdText", splash, "Advertisement").gameObject;

		Engine.RegisterResource("SoundtrackBox", SoundtrackBox());
	}

	/// <summary>
	/// Inspector values of PribevoEngine's scripts from the setting, "field=value" pairs split by
	/// spaces; an array's values are split by commas.
	/// </summary>
	private static void Settings(string settings, params MonoBehaviour[] scripts) {
		// A null setting becomes empty and yields no pairs, and repeated spaces produce no empty
		// entries. Splitting at the first '=' only lets a value contain '=' itself.
		foreach (string pair in (settings ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = pair.Split(new char[] { '=' }, 2);
			// Picks the first of the engine, ads and play-services scripts that has a public field
			// of that name, so a name shared by two scripts only reaches the earlier one.
			MonoBehaviour script = Array.Find(scripts, s => s.GetType().GetField(parts[0]) != null);
			// A pair with no '=' or naming no field is printed and skipped; the remaining pairs
			// still apply.
			if (script == null || parts.Length < 2) {
				Console.WriteLine("no inspector value " + pair);
			} else {
				FieldInfo field = script.GetType().GetField(parts[0]);
				// Example: versionNumber=3 finds the ads script and converts "3" to the field's
				// type; conversion errors are not caught and stop the build.
				field.SetValue(script, Value(field.FieldType, parts[1]));
			}
		}
	}

	private static object Value(Type type, string text) {
		if (type.IsArray) {
			// Array values are split on commas and each item converted by recursion, so "x,y"
			// gives a two-element array; empty text gives one empty item.
			string[] items = text.Split(',');
			Array array = Array.CreateInstance(type.GetElementType(), items.Length);
			for (int i = 0; i < items.Length; i++) {
				array.SetValue(Value(type.GetElementType(), items[i]), i);
			}
			return array;
		}
		// Enums parse by name with case counted; other types go through Convert.ChangeType with
		// the invariant culture, so 0.5 is read with a dot on any machine. An unknown name or
		// malformed number throws.
		return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The like window or the rate window: a question with a yes and a no button.</summary>
	private static GameObject RateWindow(string name, bool isRateWindow, string question, string yes, string no) {
		GameObject window = B.Prefab(name);
		RateWindowScript script = window.AddComponent<RateWindowScript>();
		script.isRateWindow = isRateWindow;
		B.Text(name + "Text", window, question);
		B.Button(yes, window, script.ButtonYes);
		B.Button(no, window, script.ButtonNo);
		return window;
	}

	private static string[] Ids(string prefix, int count) {
		string[] ids = new string[count];
		for (int i = 0; i < count; i++) {
			ids[i] = prefix + i;
		}
		return ids;
	}

	/// <summary>The "more games" window: a loading text, then the offers listed from the offer wall address.</summary>
	private static GameObject OfferWall() {
		GameObject wall = B.Prefab("OfferWall");
		MoreGamesRetriever retriever = wall.AddComponent<MoreGamesRetriever>();
		retriever.loadingContainer = B.Text("OfferWallLoading", wall, "Loading...").gameObject;
		retriever.windowContainer = B.Object("OfferWallWindow", wall);
		B.Button("CloseOfferWall", retriever.windowContainer, retriever.ButtonExit);
		retriever.parentBin = B.Object("OfferList", retriever.windowContainer).AddComponent<RectTransform>();
		retriever.finalBin = B.Object("OfferScroll", retriever.windowContainer).AddComponent<RectTransform>();
		retriever.verticalDistanceOffers = 10f;

		GameObject offer = B.Prefab("Offer");
		offer.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 120f);
		OfferScript script = offer.AddComponent<OfferScript>();
		// The offer's button click goes to its own OfferScript.
		offer.AddComponent<Button>().onClick.AddListener(script.OfferClick);
		script.offerIcon = B.Image("OfferIcon", offer);
		MainMenuReadout.Of(script.offerIcon.gameObject, "OfferIconSize").image = script.offerIcon;
		script.offerTitle = B.Text("OfferTitle", offer);
		script.offerDescription = B.Text("OfferDescription", offer);
		retriever.prefabOffer = offer;
		return wall;
	}

	/// <summary>The song box the music controllers load from Resources: a panel with the song's name and author.</summary>
	private static GameObject SoundtrackBox() {
		GameObject box = B.Prefab("SoundtrackBox");
		SoundtrackBox script = box.AddComponent<SoundtrackBox>();
		// The song panel sits 420 above the box's origin.
		script.panelObject = B.Object("SongPanel", box, new Vector3(0f, 420f, 0f));
		script.panelObject.AddComponent<RectTransform>();
		script.textTitle = B.Text("SongTitle", script.panelObject);
		script.textAuthor = B.Text("SongAuthor", script.panelObject);
		return box;
	}
}
