// Stand-in for the Unity engine's Social: forwards to the active sign-in and leaderboard service.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	/// <summary>Static front of Social.Active, which a platform (PlayGamesPlatform.Activate) sets; before that, reports fail.</summary>
	public static class Social {
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (Active == null) NotSent(callback); else Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (Active == null) NotSent(callback); else Active.ReportProgress(achievementID, progress, callback); }

		/// <summary>With no platform activated a report fails.</summary>
		static void NotSent(Action<bool> callback) { Debug.Log("Social: no platform active, report not sent"); if (callback != null) callback(false); }
	}
}
