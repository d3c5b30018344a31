/*
 * Plays a short slow-motion shot by swapping the main camera for this one, flying it along a
 * spline, then flying back. MakeSlowMotion checks the cooldown, copies the main camera's pose and
 * starts one of the Animation_ methods at random. Each of these sets Time.timeScale, a look target
 * and a spline tween whose completion calls ArrivedAtMomentum. That method tweens back and ends in
 * FinishedSlowMotion, which resets time scale, re-enables the main camera and clears
 * makingSlowMotion. Update keeps the camera facing the look target meanwhile.
 */
using UnityEngine;

public class SlowMotionCamera : MonoBehaviour {
	
	
	private GameObject cameraMain;
	private CameraBehaviour cameraMainBehaviour;
	private Camera myCamera;
	
	private float cameraMoveSpeed;
	private float cameraReturnSpeed;
	
	/// <summary>
	/// True from activation until FinishedSlowMotion, and blocks new activations while set.
	/// </summary>
	private bool makingSlowMotion;
	
	private Transform lookAtWhat;
	
	/// <summary>
	/// Time.time of the last start; 0 from Awake, so the first call passes once Time.time exceeds
	/// secondsCooldownSlowmotion.
	/// </summary>
	private float timeStampLastActivation;
	
	private GameObject playerObject;
	
	private UIManager uiManager;
	//				Methods

	public bool MakingSlowMotion
	{
		get {
			return this.makingSlowMotion;
		}
	}
	
	void Awake () 
	{
		this.uiManager = GameObject.Find("GameController").GetComponent<UIManager>();
		this.myCamera = this.gameObject.GetComponent<Camera>();
		this.myCamera.enabled = false;
		this.timeStampLastActivation = 0;
	}
	void Start () 
	{
		this.playerObject = GameObject.Find("ObjectPlayer");
	}
	//				Updates
	void Update()
	{
		if (this.makingSlowMotion) {
			// Points the camera at lookAtWhat every frame while slow motion runs, whatever the
			// tweens do to its position.
			Vector3 dir = (this.lookAtWhat.position - this.transform.position).normalized;
			Quaternion lookRot = Quaternion.LookRotation(dir);
			this.gameObject.transform.rotation = lookRot;
		}
	}
	
	public void MakeSlowMotion(Transform _transformHitted)
	{
		if(!this.makingSlowMotion)
		{
			// Passes when the cooldown has elapsed, or whenever the player is exploding, even
			// during cooldown.
			if (Time.time - this.timeStampLastActivation > PlayerPrefsManager.secondsCooldownSlowmotion ||
				PlayerControl.IsExploding)
			{
				this.makingSlowMotion = true;
				
				this.cameraMain = this.uiManager.cameraObject;
				this.cameraMainBehaviour = this.cameraMain.GetComponent<CameraBehaviour>();
				
				this.gameObject.transform.position = this.cameraMain.transform.position;
				this.gameObject.transform.rotation = this.cameraMain.transform.rotation;
				
				Camera mainCamera = this.cameraMain.GetComponent<Camera>();
				mainCamera.enabled = false;
				this.myCamera.enabled = true;
				int randSlowmo;
				// Integer Random.Range excludes its upper bound: a null hit picks 0 or 1,
				// otherwise 0 to 2, so Animation_ZoomOnHit only receives a non-null transform.
				if (_transformHitted == null)
				{
					randSlowmo = Random.Range(0,2);
				}
				else
				{
					randSlowmo = Random.Range(0,3);
				}
				switch (randSlowmo)
				{
				case 0:
					Animation_RotationAround();
					break;
				case 1:
					Animation_ZoomOnAction();
					break;
				case 2:
					Animation_ZoomOnHit(_transformHitted);
					break;
				}
				// Time.time is scaled, so this cooldown advances slower while slow motion is
				// active.
				this.timeStampLastActivation = Time.time;
			}

		}
	}
	
	/// <summary>
	/// Completion callback of every Animation_ tween: moves to the player position plus the main
	/// camera's offset for the chosen camera index and turns toward the main camera's rotation.
	/// </summary>
	public void ArrivedAtMomentum()
	{
		Vector3 finalPosition = this.playerObject.transform.position + this.cameraMainBehaviour.offsetPosition[PlayerPrefsManager.PlayerCameraIndex];

		LeanTween.move(this.gameObject, finalPosition, this.cameraReturnSpeed*Time.timeScale).setOnComplete(this.FinishedSlowMotion).setEase(LeanTweenType.linear);
		LeanTween.rotate(this.gameObject, this.cameraMain.transform.rotation.eulerAngles, this.cameraReturnSpeed*Time.timeScale);
	}
	
	private void FinishedSlowMotion()
	{
		Time.timeScale = 1;

		this.myCamera.enabled = false;
		Camera mainCamera = this.cameraMain.GetComponent<Camera>();
		mainCamera.enabled = true;
		
		this.makingSlowMotion = false;
	}
	private void Animation_RotationAround()
	{
		this.cameraMoveSpeed = 2f;
		this.cameraReturnSpeed = 0.5f;
		Time.timeScale = 0.1f;
		
		this.lookAtWhat = this.playerObject.transform;
		
		// Offsets from the player: 35 to the side, 8 up, 35 along z; a player at (0,0,100) gives
		// the points (35,8,100), (0,8,135) and (-35,8,100).
		Vector3 moveValues = new Vector3(35,8,35);
		
		// LeanTween splines treat the first and last points as control points, so each is doubled
		// to make the path start at the camera and end at the last real point.
		Vector3[] movePath = new Vector3[]{
			this.gameObject.transform.position,
			this.gameObject.transform.position,
			new Vector3(this.playerObject.transform.position.x + moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z),
			new Vector3(this.playerObject.transform.position.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z + moveValues.z),
			new Vector3(this.playerObject.transform.position.x - moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z),
			new Vector3(this.playerObject.transform.position.x - moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z)
			
		};
		// Duration is multiplied by timeScale: 2 × 0.1 = 0.2 scaled seconds, which pass in about 2
		// real seconds at this scale.
		LeanTween.moveSplineLocal(this.gameObject, movePath, this.cameraMoveSpeed*Time.timeScale).setOnComplete(this.ArrivedAtMomentum).setEase(LeanTweenType.linear);
	}
	private void Animation_ZoomOnAction()
	{
		this.cameraMoveSpeed = 2f;
		this.cameraReturnSpeed = 0.5f;
		Time.timeScale = 0.15f;
		
		this.lookAtWhat = this.playerObject.transform;

		Vector3 moveValues = new Vector3(35,7,35);

		Vector3[] movePath = new Vector3[]{
			new Vector3(this.playerObject.transform.position.x + moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z),
			new Vector3(this.playerObject.transform.position.x + moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z),
			new Vector3(this.playerObject.transform.position.x - moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z),
			new Vector3(this.playerObject.transform.position.x - moveValues.x,
			            this.playerObject.transform.position.y + moveValues.y,
			            this.playerObject.transform.position.z)
			
		};
		LeanTween.moveSplineLocal(this.gameObject, movePath, this.cameraMoveSpeed*Time.timeScale).setOnComplete(this.ArrivedAtMomentum).setEase(LeanTweenType.linear);
	}
	/// <summary>
	/// Same side-to-side sweep as Animation_ZoomOnAction, centred on the hit object instead of the
	/// player, with a 3 × 0.2 = 0.6 scaled-second flight.
	/// </summary>
	private void Animation_ZoomOnHit(Transform _objectHitted)
	{
		this.cameraMoveSpeed = 3f;
		this.cameraReturnSpeed = 0.5f;
		Time.timeScale = 0.2f;
		
		this.lookAtWhat = _objectHitted;

		Vector3 moveValues = new Vector3(35,7,35);

		Vector3[] movePath = new Vector3[]{
			new Vector3(_objectHitted.position.x + moveValues.x,
			            _objectHitted.position.y + moveValues.y,
			            _objectHitted.position.z),
			new Vector3(_objectHitted.position.x + moveValues.x,
			            _objectHitted.position.y + moveValues.y,
			            _objectHitted.position.z),
			new Vector3(_objectHitted.position.x - moveValues.x,
			            _objectHitted.position.y + moveValues.y,
			            _objectHitted.position.z),
			new Vector3(_objectHitted.position.x - moveValues.x,
			            _objectHitted.position.y + moveValues.y,
			            _objectHitted.position.z)
			
		};
		LeanTween.moveSplineLocal(this.gameObject, movePath, this.cameraMoveSpeed*Time.timeScale).setOnComplete(this.ArrivedAtMomentum).setEase(LeanTweenType.linear);
	}
}
