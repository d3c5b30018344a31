using UnityEngine;

/// <summary>
/// Opening fly-in of a race. After StartPanning this camera renders instead of the main camera and
/// moves, relative to the player's car, from its start offset to the main camera's view over
/// timePanning seconds; then it hands back to the main camera and calls
/// GamePlayController.FinishedPanning.
/// </summary>
public class InitialPanCamera : MonoBehaviour {

	public Vector3 offsetPositionStart = new Vector3(12.0f, 4.0f, 25.0f);
	public Vector3 offsetRotationStart = new Vector3(10.0f, 205.0f, 0.0f);
	public float timePanning = 3.0f;

	private bool isPanning;
	public bool IsPanning {
		get {return isPanning;}
	}

	/// <summary>
	/// Progress of the move from 0 to 1.
	/// </summary>
	private float timePanningFlag;

	private Camera myCamera;
	private Camera cameraMain;
	private CameraBehaviour cameraMainBehaviour;
	private Transform playerTransform;
	private GamePlayController gameplayController;

	void Awake() {
		myCamera = gameObject.GetComponent<Camera>();
		myCamera.enabled = false;
	}

	public void StartPanning() {
		GameObject gameController = GameObject.Find("GameController");
		gameplayController = gameController.GetComponent<GamePlayController>();
		GameObject cameraObject = gameController.GetComponent<UIManager>().cameraObject;
		cameraMain = cameraObject.GetComponent<Camera>();
		cameraMainBehaviour = cameraObject.GetComponent<CameraBehaviour>();
		playerTransform = GameObject.Find("ObjectPlayer").transform;

		cameraMain.enabled = false;
		myCamera.enabled = true;
		timePanningFlag = 0.0f;
		isPanning = true;
		SetCameraPose();
	}

	void Update() {
		if (!isPanning)
			return;

		timePanningFlag = Mathf.Clamp01(timePanningFlag + Time.deltaTime / timePanning);
		SetCameraPose();
		if (timePanningFlag >= 1.0f) {
			isPanning = false;
			myCamera.enabled = false;
			cameraMain.enabled = true;
			gameplayController.FinishedPanning();
		}
	}

	/// <summary>
	/// The end pose is the main camera's offset for the chosen view, as CameraBehaviour places it;
	/// the move eases in and out.
	/// </summary>
	private void SetCameraPose() {
		float t = timePanningFlag * timePanningFlag * (3.0f - 2.0f * timePanningFlag);
		int cameraIndex = PlayerPrefsManager.PlayerCameraIndex;
		transform.position = playerTransform.position + Vector3.Lerp(offsetPositionStart, cameraMainBehaviour.offsetPosition[cameraIndex], t);
		transform.rotation = Quaternion.Lerp(Quaternion.Euler(offsetRotationStart), Quaternion.Euler(cameraMainBehaviour.offsetRotation[cameraIndex]), t);
	}
}
