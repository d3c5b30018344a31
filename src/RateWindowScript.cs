using UnityEngine;

/// <summary>
/// The like window (isRateWindow false) and the rate window (true). Yes on the like window opens
/// the rate window; yes on the rate window rates the app and remembers it; no closes either.
/// Every choice is sent to analytics.
/// </summary>
public class RateWindowScript : MonoBehaviour {

	public static bool IsActivated = false;

	public bool isRateWindow;

	private void Awake() {
		if (IsActivated) {
			Destroy(gameObject);
		} else {
			IsActivated = true;
		}
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ButtonNo();
		}
	}

	public void ButtonYes() {
		GameObject engineObject = GameObject.Find("PribevoEngine");
		if (isRateWindow) {
			PribevoEngineAnalytics.SendRateWindowAnalytic(AnalyticsBehaviourRateWindow.RateYes);
			PribevoEngine.RatedApp = true;
			PlayerPrefs.SetInt("PribevoEngine_Rated", 1);
			PlayerPrefs.Save();
			engineObject.GetComponent<PribevoEngine>().RateApp();
			Close();
		} else {
			PribevoEngineAnalytics.SendRateWindowAnalytic(AnalyticsBehaviourRateWindow.LikeYes);
			Close();
			Instantiate(engineObject.GetComponent<PribevoEngineComplement>().prefabRateWindow);
		}
	}

	public void ButtonNo() {
		if (isRateWindow) {
			PribevoEngineAnalytics.SendRateWindowAnalytic(AnalyticsBehaviourRateWindow.RateLater);
		} else {
			PribevoEngineAnalytics.SendRateWindowAnalytic(AnalyticsBehaviourRateWindow.LikeNo);
		}
		Close();
	}

	private void Close() {
		IsActivated = false;
		Destroy(gameObject);
	}
}
