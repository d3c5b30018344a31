/*
 * Rocks a UI element between −15 and 15 degrees about z. It is timed with real time, so it keeps
 * moving while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDeviceTilt : MonoBehaviour {

    RectTransform myTransform;

    float _lastframetime;
    float timeCounterFlag = 0.7f;
    float timeCounter;
    bool goingUp;

	void Start () {
	
        myTransform = gameObject.GetComponent<RectTransform>();

        // initialize the _lastframetime variable
        _lastframetime = Time.realtimeSinceStartup;
        // The element starts at +15 degrees and swings down first. Each sweep takes 0.7 seconds.
        timeCounter = timeCounterFlag;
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

        // Example: timeCounter 0.35 gives 0 degrees. The world rotation is replaced every frame.
        float finalRot = Mathf.Lerp(-15f, 15f, (timeCounter/timeCounterFlag));
        myTransform.rotation = Quaternion.Euler(new Vector3(0, 0, finalRot));
	}
}
