// Stand-in for the Facebook SDK's FB: sign-in and invites of a stand-in service.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {

	/// <summary>
	/// Init completes at once; a login signs in a stand-in user; an invite answers on the next frame
	/// with the friends picked in the dialog, PickedFriends (set by the host or a test; empty means
	/// the person cancelled the dialog).
	/// </summary>
	public static class FB {

		private const string StandInUserId = "100000000000001";

		/// <summary>Ids of the friends the person picks in the next invite dialogs.</summary>
		public static List<string> PickedFriends = new List<string>();

		private static int requestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse) {
			IsInitialized = true;
			Debug.Log("Facebook: initialized");
			if (onInitComplete != null) {
				onInitComplete();
			}
		}

		public static void ActivateApp() {
			Debug.Log("Facebook: app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) {
			AccessToken.CurrentAccessToken = new AccessToken(StandInUserId);
			Debug.Log("Facebook: signed in as " + StandInUserId);
			string raw = JsonSerializer.Serialize(new Dictionary<string, string> { { "user_id", StandInUserId } });
			if (callback != null) {
				callback(new FacebookResult(raw));
			}
		}

		/// <summary>Opens the invite dialog; the person picks PickedFriends, and the answer comes on the next frame.</summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, Action<IAppRequestResult> callback) {
			List<string> picked = new List<string>(PickedFriends);
			PluginCallbacks.Later(() => {
				string raw;
				if (picked.Count == 0) {
					Debug.Log("Facebook: invite cancelled");
					raw = "{\"cancelled\":true}";
				} else {
					requestCount++;
					Debug.Log("Facebook: invite sent to " + picked.Count + " friends");
					raw = JsonSerializer.Serialize(new Dictionary<string, string> {
						{ "request", requestCount.ToString() },
						{ "to", string.Join(",", picked) }
					});
				}
				if (callback != null) {
					callback(new FacebookResult(raw));
				}
			});
		}
	}
}
