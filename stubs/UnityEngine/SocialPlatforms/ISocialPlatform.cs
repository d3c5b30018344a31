// Stand-in for the Unity engine's ISocialPlatform and ILocalUser: what a sign-in and leaderboard service offers.
using System;

namespace UnityEngine.SocialPlatforms {
	/// <summary>A sign-in and leaderboard service (Google Play Games sets itself as Social.Active).</summary>
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	/// <summary>The person signed in on this device.</summary>
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}
}
