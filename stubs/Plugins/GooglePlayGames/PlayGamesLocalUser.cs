// Stand-in for Google Play Games' local user: the player signed in to the service.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	/// <summary>
	/// The player on this device; Authenticate always succeeds.
	/// </summary>
	internal class PlayGamesLocalUser : ILocalUser {

		internal bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			Debug.Log("PlayGames: signed in");
			if (callback != null) {
				callback(true);
			}
		}
	}
}
