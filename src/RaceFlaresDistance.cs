using UnityEngine;

/// <summary>
/// Sets lens flare brightness from the AI car's current flare value, dimmed by how far ahead of the
/// camera the car is.
/// </summary>
public class RaceFlaresDistance : MonoBehaviour
{
	#region VARIABLES
	public LensFlare[] myLens;

	private float maxDistanceToShow = 1500; // cars further away, or behind won't have the flares affected by distance from the camera
	private float maxDistanceLerp = 200; // the distance for the max lerp of the flare brightness
	private Transform myTransform;
	private AiControl aiControl;
	private SlowMotionCamera slowMotionCamera;
	private GamePlayController gameplayController;
	private UIManager uiManager;
	private Transform cameraTransSlowMotion;
	private Transform cameraTransMain;
	#endregion

	#region MONOBEHAVIOUR METHODS
	void Awake ()
	{
		aiControl = gameObject.GetComponent<AiControl> ();
		myTransform = gameObject.GetComponent<Transform> ();

		GameObject SMCameraObject = GameObject.FindGameObjectWithTag ("SlowMotionCamera");
		cameraTransSlowMotion = SMCameraObject.GetComponent<Transform> (); // on awake so that script executes BEFORE character gets on position
		slowMotionCamera = SMCameraObject.GetComponent<SlowMotionCamera> ();

		cameraTransMain = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Transform> ();

		GameObject gameController = GameObject.FindGameObjectWithTag ("GameController");
		gameplayController = gameController.GetComponent<GamePlayController> ();
		uiManager = gameController.GetComponent<UIManager> ();
	}

	void LateUpdate ()
	{
		// Brightness stays as it is during the opening camera pan and the countdown.
		if (!gameplayController.initialPanCamera.IsPanning && !uiManager.IsCountdown) {
			Vector3 cameraReferencePosition;

			// The slow motion camera is the reference only while it is making slow motion; the
			// main camera is used otherwise.
			if (slowMotionCamera.MakingSlowMotion) {
				cameraReferencePosition = cameraTransSlowMotion.position;
			} else {
				cameraReferencePosition = cameraTransMain.position;
			}

			Vector3 distancePosition = myTransform.position - cameraReferencePosition;

			// determine percentage depending of distance from the camera
			float lerpIntensity = 1;

			// lerpIntensity is z distance / 200 and is not clamped here, while Mathf.Lerp clamps t
			// to 0..1. So full dimming (30%) is reached at 200 units, e.g. 100 units ahead gives
			// 65% brightness. Cars behind the camera or 1500 units or more ahead use 1, which is
			// full dimming.
			if (distancePosition.z > 0 && distancePosition.z < maxDistanceToShow) {
				lerpIntensity = distancePosition.z / maxDistanceLerp;
			}

			// test each lens of the actual flare car state
			for (int i = 0; i < myLens.Length; i++) {
				myLens [i].brightness = Mathf.Lerp (aiControl.ActualFlare, aiControl.ActualFlare * 0.3f, lerpIntensity);
			}
		}
	}
	#endregion
}
