/*
 * Runs a timed tutorial while the game is paused. Each of five steps shows one hint for 2.5
 * seconds of real time, choosing the tilt or touch version by the gyro setting. After the last
 * step it restores time, starts the countdown and removes itself. IsTutorial is true from Awake
 * until the tutorial ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

	public static bool IsTutorial;

    float _lastframetime;
    float[] timeCounterFlag = {2.5f, 2.5f, 2.5f, 2.5f, 2.5f};
    float timeCounter;
    int stepIndex;

    public GameObject touchNitro;
    public GameObject touchBrake;
    public GameObject touchArrows;

    public GameObject tiltNitro;
    public GameObject tiltBrake;
    public GameObject tiltDevice;

    public GameObject generalCamera;

    public GameObject generalAutoAcceleration;

	void Awake () {

		IsTutorial = true;

        DisableAll();
	}

	void Start () {

        // timeScale 0 pauses the game, which is why Update measures elapsed time with
        // realtimeSinceStartup instead of Time.deltaTime.
        Time.timeScale = 0;
        _lastframetime = Time.realtimeSinceStartup;
        // ShowNextStep increments first, so starting at −1 shows step 0 at once.
        stepIndex = -1;
        ShowNextStep();
	}

	void Update () {

        if (stepIndex >= 0) {
            // store the current frame time into a local var
            float unscaledDeltaTime = Time.realtimeSinceStartup - _lastframetime;
            _lastframetime = Time.realtimeSinceStartup;

            timeCounter += unscaledDeltaTime;
            if (timeCounter >= timeCounterFlag[stepIndex]) {

                // Time past the step length is dropped. Five steps of 2.5 seconds end the tutorial
                // after about 12.5 seconds.
                timeCounter = 0f;
                ShowNextStep();
            }
        }
	}

    void DisableAll () {

        touchNitro.SetActive(false);
        touchBrake.SetActive(false);
        touchArrows.SetActive(false);
        tiltNitro.SetActive(false);
        tiltBrake.SetActive(false);
        tiltDevice.SetActive(false);
        generalCamera.SetActive(false);
        generalAutoAcceleration.SetActive(false);
    }

    void ShowNextStep () {
        // Each step hides every hint before showing its own, so only one hint is visible at a
        // time.
        DisableAll();

        stepIndex += 1;
        if (stepIndex < timeCounterFlag.Length) {
            
            switch (stepIndex) {
                case 0:
                    if (PlayerPrefsManager.enableGyro) {
                        tiltDevice.SetActive(true);
                    } else {
                        touchArrows.SetActive(true);
                    }
                    break;
                case 1:
                    generalAutoAcceleration.SetActive(true);
                    break;
                case 2:
                    if (PlayerPrefsManager.enableGyro) {
                        tiltNitro.SetActive(true);
                    } else {
                        touchNitro.SetActive(true);
                    }
                    break;
				case 3:
					if (PlayerPrefsManager.enableGyro) {
						tiltBrake.SetActive(true);
					} else {
						touchBrake.SetActive(true);
					}
					break;
                case 4:
                    generalCamera.SetActive(true);
                    break;
            }

        } else {

            FinishTutorial();
        }
    }

    void FinishTutorial () {

        // The scene needs an object tagged GameController that carries a UIManager.
        UIManager uiManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<UIManager>();
        uiManager.IsCountdown = true;

        IsTutorial = false;
        // timeScale is restored before the object destroys itself, which ends this Update loop.
        Time.timeScale = 1;
        Destroy(gameObject);
    }
}
