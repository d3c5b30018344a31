/*
 * Wraps the Facebook SDK for the engine object. PribevoEngine calls InitializeFacebookEngine from
 * its Awake, and the SDK's init callback then logs app activation and, if configured, starts a
 * read-permission login. InviteFriends performs whichever prerequisite step is missing instead of
 * inviting, so callers must call it again. A finished invite is counted, reported to analytics and
 * passed to the garage to unlock a car. IsMainMenuInvite must be set before InviteFriends, because
 * the result callback reads it.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
public class FacebookMainScript : MonoBehaviour {

	/// <summary>
	/// True between FB.Init and its callback, so a resume during that window does not start a
	/// second init.
	/// </summary>
	private bool isInitializing = false;
	private PribevoEngine pribevoEngine;
	private bool isMainMenuInvite = false;

	public bool IsMainMenuInvite {
		get { return isMainMenuInvite; }
		set { isMainMenuInvite = value; }
	}

	private void Awake() {
		pribevoEngine = gameObject.GetComponent<PribevoEngine>();
	}
	public void InitializeFacebookEngine() {
		if (pribevoEngine.facebookEnabled) {
			isInitializing = true;
			FB.Init(OnInitComplete, OnHideUnity, null);
		}
	}
	private void OnInitComplete() {
		isInitializing = false;
		PribevoEngine.PostDebug("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if(FB.IsInitialized) {
			ActivateApp();
			if (pribevoEngine.facebookLoginAtStart) {
				Login();
			}
		}
	}
	private void OnHideUnity(bool isGameShown) {
		PribevoEngine.PostDebug("Is game showing? " + isGameShown);
	}
	private void ActivateApp() {
		FB.ActivateApp();
	}
	private void OnApplicationPause(bool pauseStatus) {
		// Acts only on resume (pauseStatus false): it re-logs activation, or retries init if init
		// never completed and none is pending.
		if (!pauseStatus) {
			PribevoEngine.PostDebug("Coming back from pause. FB initialized? " + FB.IsInitialized);
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else if (!isInitializing) {
				InitializeFacebookEngine();
			}
		}
	}
	public void Login() {
		FB.LogInWithReadPermissions(null, AuthCallback);
	}
	private void AuthCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			AccessToken myToken = AccessToken.CurrentAccessToken;
			PribevoEngine.PostDebug(myToken.UserId);
		} else {
			PribevoEngine.PostDebug("User cancelled login");
		}
	}
	public void InviteFriends(string _titleForShare, string _textForShare) {
		if (FB.IsInitialized) {
			if (FB.IsLoggedIn) {
				// The filter limits the request dialog to friends who do not yet use the app.
				List<object> friendsToInvite = new List<object> { "app_non_users" };
				FB.AppRequest(_textForShare, null, friendsToInvite, null, 0, string.Empty, _titleForShare, LogCallback);
			} else {
				Login();
			}
		} else {
			InitializeFacebookEngine();
		}
	}
	private void LogCallback(IAppRequestResult response) {
		PribevoEngine.PostDebug("LogCallbackResponse: " + response.RawResult);
		// The count is one plus the commas in the text of the "to" value, so three recipients (two
		// commas) give 3. A response with no "to" key leaves 0.
		int contactsInvited = 0;
		JSONObject json = new JSONObject(response.RawResult, -2, false, false);
		for (int i=0; json.list != null && i<json.list.Count; i++) {
			string key = json.keys[i];
			if (key == "to") {
				contactsInvited = 1;
				JSONObject myObj = json.list[i];
				string sendFriendsCommas = myObj.ToString();
				for (int j=0; j<sendFriendsCommas.Length; j++) {
					char character = sendFriendsCommas[j];
					if (character.ToString() == ",") {
						contactsInvited++;
					}
				}
				break;
			}
		}
		if (IsMainMenuInvite) {
			PribevoEngineAnalytics.SendBehaviourFacebookAnalytic(AnalyticsBehaviourItem.FacebookInviteMain, contactsInvited);
		} else {
			PribevoEngineAnalytics.SendBehaviourFacebookAnalytic(AnalyticsBehaviourItem.FacebookInviteCar, contactsInvited);
		}
		// Requires an object named GarageManager with a GarageScript in the current scene.
		GarageScript garageScript = GameObject.Find("GarageManager").GetComponent<GarageScript>();
		garageScript.UnlockFacebookCar(contactsInvited, IsMainMenuInvite);
	}
}
