/*
 * Shows a random gameplay tip, stops running tweens, and frees unused assets and memory. After
 * half a second it loads MapMenu or Race, chosen by loadMap.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadingScreen : MonoBehaviour {

	public Boolean loadMap;
	public Text textTip;

	float timePrevention = 0.5f;

	void Awake()
	{

	}

	void Start () {
		// The integer Range excludes its upper bound, so this yields 0 to 6, one value for each
		// case.
		int randomNumber = UnityEngine.Random.Range(0, 7);
		switch(randomNumber)
		{
			case 0:
				textTip.text = "Play Leaderboard race to compete with other players for the best distance.";
				break;
			case 1:
				textTip.text = "Invest your money on upgrades if you cannot afford a better car.";
				break;
			case 2:
				textTip.text = "Do not hit traffic cars to ensure the first place.";
				break;
			case 3:
				textTip.text = "Purchase nitro upgrades for a bigger charge.";
				break;
			case 4:
				textTip.text = "Purchase armor upgrades to increase your defence.";
				break;
			case 5:
				textTip.text = "You can only play a leaderboard if you have the required car for it.";
				break;
			case 6:
				textTip.text = "Come back to play each 12 hours to earn a free gift.";
				break;
		}

		// Tweens are stopped here, before the next scene is loaded.
		LeanTween.cancelAll(false);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	// Update is called once per frame
	void Update () {
		timePrevention -= Time.deltaTime;
		// Once the timer reaches zero, the load call repeats every frame until the scene changes.
		if(timePrevention <= 0)
		{
			if(loadMap) {
				Application.LoadLevel("MapMenu");
			} else {
				Application.LoadLevel("Race");
			}
		}
	}


	
}
