// Stand-in for the Unity engine's Social: forwards to the active sign-in and leaderboard service.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	/// <summary>Static front of Social.Active, which a platform (PlayGamesPlatform.Activate) sets.</summary>
	public static class Social {
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
	}
}
