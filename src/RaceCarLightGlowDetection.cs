using UnityEngine;

/// <summary>
/// Race car light glow detection.
/// Manage the glow intensity of the car lights depending on the car position relative to the active camera
/// </summary>
public class RaceCarLightGlowDetection : MonoBehaviour
{
	#region VARIABLES
	public GameObject mainGameObject; // main game object. either ai car or player car.

	/// <summary>
	/// The light off value. reduction in brightness for day scenery.
	/// </summary>
	public float lightOffValue = 0.2f;

	/// <summary>
	/// The light on value. try not to exceed 1.6f or the cars could look weird.
	/// </summary>
	public float lightOnValue = 0.7f;

	/// <summary>
	/// The back light value. This will change the back lights to on when braking and off when not.
	/// </summary>
	public bool isBackLight;

	private Material glowMaterial;
	private Transform myTransform;
	private Transform mainCameraTransform;
	private Transform slowmotionCameraTransform;
	private Transform initialCameraTransform;
	private Camera mainCamera;
	private Camera slowmotionCamera;
	private Camera initialCamera;
	private PlayerControl playerControl;
	private AiControl aiControl;
	#endregion

	#region MONOBEHAVIOUR METHODS
	void Awake ()
	{
		Renderer awakeRenderer = gameObject.GetComponent<Renderer> ();
		// The shared material is used, so every renderer sharing it gets the same glow value; the
		// last script to write in a frame wins.
		glowMaterial = awakeRenderer.sharedMaterial;
		myTransform = mainGameObject.transform.GetComponent<Transform> ();
		mainCameraTransform = GameObject.FindWithTag ("MainCamera").GetComponent<Transform> ();
		slowmotionCameraTransform = GameObject.FindWithTag ("SlowMotionCamera").GetComponent<Transform> ();
		initialCameraTransform = GameObject.FindWithTag ("InitialCamera").GetComponent<Transform> ();
		mainCamera = mainCameraTransform.GetComponent<Camera> ();
		slowmotionCamera = slowmotionCameraTransform.GetComponent<Camera> ();
		initialCamera = initialCameraTransform.GetComponent<Camera> ();
		playerControl = mainGameObject.GetComponent<PlayerControl> ();

		if(playerControl == null){
			aiControl = mainGameObject.GetComponent<AiControl>();
		}

		// Start at the dim level so the light is not at full glow before the first LateUpdate
		// picks a camera.
		glowMaterial.SetFloat ("_MKGlowPower", lightOffValue);
	}

	// Use this for initialization
	void Start ()
	{

	}

	/// <summary>
	/// Cameras are checked in priority order main, slow motion, initial; the first active and
	/// enabled one is the reference. If none qualifies, the glow keeps its last value.
	/// </summary>
	void LateUpdate ()
	{
		Vector3 referenceCameraPosition = Vector3.zero;
		bool foundCamera = false;

		// select main camera position as reference

		if(mainCameraTransform != null && mainCamera.gameObject.activeSelf && mainCamera.enabled){
			foundCamera = true;
			referenceCameraPosition = mainCameraTransform.position;
		}

		if(!foundCamera && slowmotionCameraTransform != null && slowmotionCamera.gameObject.activeSelf && slowmotionCamera.enabled){
			foundCamera = true;
			referenceCameraPosition = slowmotionCameraTransform.position;
		}

		if(!foundCamera && initialCameraTransform != null && initialCamera.gameObject.activeSelf && initialCamera.enabled){
			foundCamera = true;
			referenceCameraPosition = initialCameraTransform.position;
		}

		if(foundCamera){ 
			bool lightHidden = true;

			// check if the camera can see the light: back lights when the camera is behind the car, front lights unless the camera is well ahead of it
			if ((isBackLight && myTransform.position.z > referenceCameraPosition.z) ||
			    (!isBackLight && myTransform.position.z + 5 < referenceCameraPosition.z)) {
				lightHidden = false;
			}

			if(lightHidden){
				// light is not visible from the camera, so turn the glow off

				glowMaterial.SetFloat ("_MKGlowPower", 0);
			}
			else if (isBackLight) {
				if(playerControl != null){
					if (playerControl.IsBreaking) { // back ON
						glowMaterial.SetFloat ("_MKGlowPower", lightOnValue);
					} else {
						glowMaterial.SetFloat ("_MKGlowPower", lightOffValue);
					}	
				}
				else{
					// aiControl is only fetched when there is no PlayerControl, so the main object
					// needs one of the two components.
					if(aiControl.IsBreaking){ // back ON
						glowMaterial.SetFloat ("_MKGlowPower", lightOnValue);
					}
					else{
						glowMaterial.SetFloat ("_MKGlowPower", lightOffValue);
					}
				}
			} else {
				glowMaterial.SetFloat ("_MKGlowPower", lightOnValue);	// front ON (always active)
			}
		}
	}
	#endregion
}
