/*
 * Wraps Google Play Games leaderboards and achievements, addressed by index into the inspector ID
 * arrays. Initialize activates the platform and authenticates only when initServices is set. The
 * Show methods call Initialize instead of opening UI when the user is not signed in. Achievement
 * increments add a pending amount kept per index in memory and PlayerPrefs; the array is sized in
 * Awake and loaded in Start.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class PribevoEngineGooglePlayGames : MonoBehaviour {

	public bool initServices = false;
	public string[] leaderboardID = new string[1];
	public string[] achivementsID = new string[1];
	private int[] achivementsProgressPending = new int[1];

	private void Awake() {
		// Resized to match achivementsID, so every achievement index has a pending slot.
		achivementsProgressPending = new int[achivementsID.Length];
	}
	private void Start() {
		for (int i=0; i<achivementsProgressPending.Length; i++) {
			achivementsProgressPending[i] = PlayerPrefs.GetInt("PribevoEngine_achievProg_" + i, 0);
		}
	}
	public void Initialize() {
		if (initServices) {
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			AuthenticateUser();
		}
	}
	public void SubmitToLeaderboard(long _scoreToAdd, int _leaderIndex) {
		// The index must be within leaderboardID; the report result is ignored.
		Social.ReportScore(_scoreToAdd, leaderboardID[_leaderIndex], (bool postSuccess) => {});
	}
	public void ShowLeaderboard() {
		if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
			Initialize();
		} else {
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}
	}
	public void ShowLeaderboard(int _leaderIndex) {
		if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
			Initialize();
		} else {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID[_leaderIndex]);
		}
	}
	public void ShowAchievement() {
		if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
			Initialize();
		} else {
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
	}
	public void UnlockAchievement(int _achievementIndex) {
		// Reports 100 percent, so the achievement is unlocked in one call; the result is ignored.
		Social.ReportProgress (achivementsID[_achievementIndex], 100.0f, (bool success) => {});
	}
	public void IncrementAchievement(int _achievementIndex, int _amount) {
		bool wasSuccess = false;
		// Adds stored pending progress: 2 pending plus 3 new sends 5. Totals of zero or less send
		// nothing.
		int finalAmount = _amount + achivementsProgressPending[_achievementIndex];
		if (finalAmount > 0) {
			PlayGamesPlatform.Instance.IncrementAchievement(achivementsID[_achievementIndex], finalAmount, (bool success) => {
				wasSuccess = success;
				if (success && achivementsProgressPending[_achievementIndex] == finalAmount) {
					achivementsProgressPending[_achievementIndex] = 0;
					PlayerPrefs.SetInt("PribevoEngine_achievProg_" + _achievementIndex, 0);
				}
			});
			if (!wasSuccess) {
				achivementsProgressPending[_achievementIndex] = finalAmount;
			} else {
				achivementsProgressPending[_achievementIndex] = 0;
			}
			PlayerPrefs.SetInt("PribevoEngine_achievProg_" + _achievementIndex, achivementsProgressPending[_achievementIndex]);
		}
	}
	private void AuthenticateUser() {
		Social.localUser.Authenticate(ProcessAuthentiation);
	}
	private void ProcessAuthentiation(bool success) {
		if (success) {
			PribevoEngine.PostDebug("SUCCESS AUTHENTICATION");
		} else {
			PribevoEngine.PostDebug("FAILED AUTHENTICATION");
		}
	}
}
