/*
 * Pulses a UI Image between half and full opacity. It measures real time, so the pulse keeps going
 * while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialButtonBlink : MonoBehaviour {

    Image myImage;

    float _lastframetime;
    float timeCounterFlag = 0.5f;
    float timeCounter;
    bool goingUp;

    void Awake () {

        myImage = gameObject.GetComponent<Image>();

        // initialize the _lastframetime variable
        _lastframetime = Time.realtimeSinceStartup;
        // With goingUp false, the image starts fully opaque and fades first. Each half-cycle lasts
        // 0.5 seconds.
        timeCounter = timeCounterFlag;
    }

	void Start () {
	
	}
	
	void Update () {

        // store the current frame time into a local var
        float unscaledDeltaTime = Time.realtimeSinceStartup - _lastframetime;
        _lastframetime = Time.realtimeSinceStartup;

        if (goingUp) {
            timeCounter += unscaledDeltaTime;
            if (timeCounter >= timeCounterFlag) {
                goingUp = false;
            }
        } else {
            timeCounter -= unscaledDeltaTime;
            if (timeCounter <= 0) {
                goingUp = true;
            }
        }

        // Example: timeCounter 0.25 gives alpha 0.75. The colour is forced to white.
        myImage.color = new Color(1,1,1,Mathf.Lerp(0.5f, 1f, (timeCounter/timeCounterFlag)));
	}
}
