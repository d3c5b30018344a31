/*
 * Marks the first run in PlayerPrefs, and on that run turns off the start interstitial and hides
 * adText. After 0.5 s it loads MainMenu.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	public GameObject adText;

	float timePrevention = 0.5f;

	void Awake()
	{
		bool isFirstRun = true;
		if(PlayerPrefs.HasKey("loadedForFirstTime"))
		{
			isFirstRun = false;
		}
		else
		{
			// On first run this needs a scene object named PribevoEngine that has the ads
			// component.
			PribevoEngineAds engineAds = GameObject.Find("PribevoEngine").GetComponent<PribevoEngineAds>();
			engineAds.showInterstitialOnStart = false;
			engineAds.CancelPendingInterstitial();

			PlayerPrefs.SetInt("loadedForFirstTime", 1);
			PlayerPrefs.Save();
		}

		if(isFirstRun)
		{
			adText.SetActive(false);
		}
	}

	void Update()
	{
		timePrevention -= Time.deltaTime;
		if(timePrevention <= 0)
		{
			Application.LoadLevel("MainMenu");
		}
	}
}
