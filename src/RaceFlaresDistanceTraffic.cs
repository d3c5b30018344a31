/*
 * Sets the brightness of a traffic car's brake, head and turn-signal lens flares every frame from
 * the car's distance along z to the active camera and from its current light state. Awake caches
 * the car's behaviour, the two camera transforms and the gameplay and UI controllers. Start picks
 * the base brightness set for the level's daytime. Once the intro camera pan and the countdown are
 * over, LateUpdate scales each lens group between its base value and a dimmed fraction of it.
 */
using UnityEngine;

public class RaceFlaresDistanceTraffic : MonoBehaviour
{
	#region VARIABLES
	public LensFlare[] myLens;
	public LensFlare[] myLensFront;
	public LensFlare[] lensTurnLeft;
	public LensFlare[] lensTurnRight;

	private float maxDistanceToShow = 1500; // cars further away, or behind won't have the flares affected by distance from the camera
	private float maxDistanceLerp = 200; // the distance for the max lerp of the flare brightness
	private Transform myTransform;
	private TrafficCarBehaviour trafficCarBehaviour;
	private SlowMotionCamera slowMotionCamera;
	private GamePlayController gameplayController;
	private UIManager uiManager;
	private Transform cameraTransSlowMotion;
	private Transform cameraTransMain;

	/// <summary>
	/// These defaults stay in effect when the level's daytime matches none of the three cases in
	/// Start.
	/// </summary>
	private float flareOff = 0.35f;
	private float flareOn = 0.45f;
	private float flareFront = 0.2f;
	private float flareTurn = 0.15f;
	#endregion

	#region MONOBEHAVIOUR METHODS
	void Awake ()
	{
		trafficCarBehaviour = gameObject.GetComponent<TrafficCarBehaviour> ();
		myTransform = gameObject.GetComponent<Transform> ();

		GameObject SMCameraObject = GameObject.FindGameObjectWithTag ("SlowMotionCamera");
		cameraTransSlowMotion = SMCameraObject.GetComponent<Transform> (); // on awake so that script executes BEFORE character gets on position
		slowMotionCamera = SMCameraObject.GetComponent<SlowMotionCamera> ();

		cameraTransMain = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Transform> ();

		GameObject gameController = GameObject.FindGameObjectWithTag ("GameController");
		gameplayController = gameController.GetComponent<GamePlayController> ();
		uiManager = gameController.GetComponent<UIManager> ();
	}

	void Start(){
		// Overrides all four base brightnesses; the darker the daytime, the brighter the flares,
		// e.g. brake-on is 0.3 by Day and 0.4 at Night.
		switch (gameplayController.SceneTransitionScript.levelDayTime){
		case LevelDayTime.Day:
			flareFront = 0.15f;
			flareOff = 0.2f;
			flareOn = 0.3f;
			flareTurn = 0.1f;
			break;
		case LevelDayTime.Cloudy:
			flareFront = 0.18f;
			flareOff = 0.25f;
			flareOn = 0.35f;
			flareTurn = 0.125f;
			break;
		case LevelDayTime.Night:
			flareFront = 0.2f;
			flareOff = 0.3f;
			flareOn = 0.4f;
			flareTurn = 0.15f;
			break;
		}
	}

	void LateUpdate ()
	{
		if (!gameplayController.initialPanCamera.IsPanning && !uiManager.IsCountdown) {
			Vector3 cameraReferencePosition;

			// The slow-motion camera is the reference only while it is actively making slow
			// motion; otherwise the main camera is used.
			if (slowMotionCamera.MakingSlowMotion) {
				cameraReferencePosition = cameraTransSlowMotion.position;
			} else {
				cameraReferencePosition = cameraTransMain.position;
			}

			Vector3 distancePosition = myTransform.position - cameraReferencePosition;

			// determine percentage depending of distance from the camera
			float lerpIntensity = 1;

			// Only cars ahead of the camera and closer than 1500 get a distance-based factor.
			// Mathf.Lerp clamps it to 1, so cars 200 or more ahead, behind the camera, or beyond
			// 1500 all get the fully dimmed value. Example: 100 ahead gives 0.5, so Night brake-on
			// is Lerp(0.4, 0.12, 0.5) = 0.26.
			if (distancePosition.z > 0 && distancePosition.z < maxDistanceToShow) {
				lerpIntensity = distancePosition.z / maxDistanceLerp;
			}

			// test back lights lens
			if (trafficCarBehaviour.IsBreakActualOn) {
				for (int i = 0; i < myLens.Length; i++) {
					myLens [i].brightness = Mathf.Lerp (flareOn, flareOn * 0.3f, lerpIntensity);
				}
			} else {
				for (int i = 0; i < myLens.Length; i++) {
					myLens [i].brightness = Mathf.Lerp (flareOff, flareOff * 0.3f, lerpIntensity);
				}
			}

			// test headlight lens
			for (int i = 0; i < myLensFront.Length; i++) {
				// Headlights are lit whatever the car's state and dim only to 40% instead of 30%.
				myLensFront [i].brightness = Mathf.Lerp (flareFront, flareFront * 0.4f, lerpIntensity);
			}

			// test turn lights left
			if (trafficCarBehaviour.IsLeftTurnActualOn) {
				for (int i = 0; i < lensTurnLeft.Length; i++) {
					lensTurnLeft [i].brightness = Mathf.Lerp (flareTurn, flareTurn * 0.3f, lerpIntensity);
				}
			} else {
				for (int i = 0; i < lensTurnLeft.Length; i++) {
					// An inactive signal is forced to zero instead of a distance-scaled value, so
					// it is dark at any distance.
					lensTurnLeft [i].brightness = 0;
				}
			}

			// test turn lights right
			if (trafficCarBehaviour.IsRightTurnActualOn) {
				for (int i = 0; i < lensTurnRight.Length; i++) {
					lensTurnRight [i].brightness = Mathf.Lerp (flareTurn, flareTurn * 0.3f, lerpIntensity);
				}
			} else {
				for (int i = 0; i < lensTurnRight.Length; i++) {
					lensTurnRight [i].brightness = 0;
				}
			}


		}
	}
	#endregion
}
