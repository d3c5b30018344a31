// Stand-in for Google Play Games' PlayGamesPlatform: sign-in, leaderboards and achievements of a stand-in service.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	/// <summary>
	/// The Social platform once activated. Signs in; keeps and prints submitted scores, achievement
	/// progress and increments (in the static dictionaries), and prints each screen it is asked to
	/// show. Reports while signed out fail.
	/// </summary>
	public class PlayGamesPlatform : ISocialPlatform {

		/// <summary>Every score submitted, oldest first, by leaderboard id.</summary>
		public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
		/// <summary>Latest progress reported (percent), by achievement id.</summary>
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		/// <summary>Steps added so far, by achievement id.</summary>
		public static readonly Dictionary<string, int> Increments = new Dictionary<string, int>();

		private static PlayGamesPlatform instance;
		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) {
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		/// <summary>Makes this platform UnityEngine.Social's active one.</summary>
		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public bool IsAuthenticated() {
			return user.authenticated;
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = Report("score " + score + " on " + board);
			if (ok) {
				if (!Scores.ContainsKey(board)) {
					Scores[board] = new List<long>();
				}
				Scores[board].Add(score);
			}
			Answer(callback, ok);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			bool ok = Report("achievement " + achievementID + " at " + progress + "%");
			if (ok) {
				Progress[achievementID] = progress;
			}
			Answer(callback, ok);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			bool ok = Report("achievement " + achievementID + " +" + steps + " steps");
			if (ok) {
				int sum;
				Increments.TryGetValue(achievementID, out sum);
				Increments[achievementID] = sum + steps;
			}
			Answer(callback, ok);
		}

		public void ShowLeaderboardUI() {
			Show("all leaderboards");
		}

		public void ShowLeaderboardUI(string leaderboardId) {
			Show("leaderboard " + leaderboardId);
		}

		public void ShowAchievementsUI() {
			Show("achievements");
		}

		private void Show(string screen) {
			Debug.Log(user.authenticated ? "PlayGames: showing " + screen : "PlayGames: not signed in, cannot show " + screen);
		}

		/// <summary>Prints the report; it goes through only while signed in.</summary>
		private bool Report(string what) {
			bool ok = user.authenticated;
			Debug.Log(ok ? "PlayGames: " + what : "PlayGames: not signed in, " + what + " not sent");
			return ok;
		}

		/// <summary>The service's answer reaches the callback on the engine's next frame.</summary>
		private static void Answer(Action<bool> callback, bool ok) {
			if (callback != null) {
				PluginCallbacks.Later(() => callback(ok));
			}
		}
	}
}
