/*
 * Drives one traffic car. Update eases speedActual toward speedTarget, spins the wheels, moves the
 * car forward and sideways while it has no Rigidbody, blinks its signals, and hides, recycles or
 * destroys it by its distance from the player. Every quarter second CheckForward raycasts ahead to
 * set the target speed and brake flags, and CheckTrafficDisaster may hand the car to physics
 * before contact. After a cooldown, a car held off its cruise speed tries CheckChangeRail. Update
 * reads the player and controller references, so LoadData must run before the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficCarBehaviour : MonoBehaviour {

	public bool isHeavyCar;
	public float speedMin = 35;
	public float speedMax = 55;
	public float speedChangeAcceleration = 3f;
	public float speedChangeBrake = 3f;
	public float speedChangeBrakeEmergency = 3f;
	/// <summary>
	/// CheckForward brakes when the gap to the car ahead is below this. Below a quarter of it (10),
	/// the speed is matched at once.
	/// </summary>
	private float distanceKeepSafe = 40;
	public GameObject[] wheelsObjects = new GameObject[4];
	public Renderer[] otherRenderers = new Renderer[1];
	public GameObject hiddenColliders;
	private float distanceBackwardDestroy = 200;
	private float distanceForwardTranslate = 1500;
	/// <summary>
	/// Beyond this many units ahead of the player the renderers are hidden. Beyond
	/// distanceForwardTranslate (1500) the car is recycled behind the player or destroyed.
	/// </summary>
	private float distanceForwardHide = 1050;
	private float wheelsTurnSpeed = 240;
	private float distanceToCheckForward = 250;
	/// <summary>
	/// CheckForward and CheckTrafficDisaster run once per this interval, tracked by
	/// timeToCheckForwardActual, not every frame.
	/// </summary>
	private float timeToCheckForward = 0.25f;
	private float timeToCheckForwardActual = 0;
	
	/// <summary>
	/// After a lane change starts, the signal blinks this long before the car moves sideways.
	/// timeBlinkLightsBeforeStartFlag accumulates toward it.
	/// </summary>
	private float timeBlinkLightsBeforeStart = 2.5f;
	private float timeBlinkLightsBeforeStartFlag = 0f;
	private float timeBlinkLightsInterval = 0.5f;
	private float timeBlinkLightsflag = 0f;
	
	/// <summary>
	/// The ...TurnLightOn flags mean a signal is blinking. The ...ActualOn flags hold whether the
	/// lamp is lit in the current 0.5 second phase.
	/// </summary>
	private bool isLeftTurnLightOn = false;
	private bool isRightTurnLightOn = false;
    private bool isLeftTurnActualOn = false;
    private bool isRightTurnActualOn = false;
	private bool isBreakActualOn = false;
	
	private int actualHeavyIndex;
	
	/// <summary>
	/// Becomes false on the first collision with the player, a traffic car or an AI car. From then
	/// on the driving block of Update no longer runs.
	/// </summary>
	private bool isAlive = false;
	private bool isVisible = false;
	private bool isInRightDirection = false;
	
	public AudioClip[] sfxCrash = new AudioClip [2];
	
	/// <summary>
	/// Lane anchors passed in by LoadData. railPosition indexes them, and only their x is used as a
	/// lane-change destination.
	/// </summary>
	private Transform[] railsPositions;
	public int railPosition;
	
	private float speedOriginal = 0;
    private float speedActual = 0;
	private float speedTarget = 0;
    
	private bool somethingInFront = false;
	
	private bool isBreaking = false;
	private bool isBreakingEmergency = false;
	private bool isChangingRail = false;
	private bool isChangingLeft;
	
	/// <summary>
	/// Seconds left before another lane change may be tried. It starts at timeDelayChangeRail and
	/// resets to it after each attempt.
	/// </summary>
	private float timeChangeRail = 10f;
	private float timeDelayChangeRail = 10f;
	
	private float railPositionDestination;
	
	private BoxCollider myCollider;
	private Transform myTransform;
	private AudioSource myAudioSource;
	
	private UIManager uiManager;
	private GameObject playerObject;
	private GamePlayController gameplayController;
	
	private Rigidbody trafficBody;
	
	#region Property
	
	public int ActualHeavyIndex { 
		get { return actualHeavyIndex; } 
		set { actualHeavyIndex = value; } 
	}

	public bool IsLeftTurnLightOn { 
		get { return isLeftTurnLightOn; } 
	}
	
	public bool IsRightTurnLightOn { 
		get { return isRightTurnLightOn; } 
	}
	
	public bool IsLeftTurnActualOn { 
		get { return isLeftTurnActualOn; } 
	}
	
	public bool IsRightTurnActualOn { 
		get { return isRightTurnActualOn; } 
	}
	
	public bool IsBreakActualOn { 
		get { return isBreakActualOn; } 
	}
	
	public bool IsAlive { 
		get { return isAlive; } 
	}
	
	public int RailPosition { 
		get { return railPosition; } 
	}
	
	public float SpeedOriginal { 
		get { return speedOriginal; } 
	}
	
	public float SpeedActual { 
		get { return speedActual; } 
	}
	
	public float SpeedTarget { 
		get { return speedTarget; } 
	}
	
	public bool IsBreaking { 
		get { return isBreaking; } 
	}
	
	public BoxCollider MyCollider { 
		get { return myCollider; } 
	}
	
	#endregion
	
	#region General
	
	void Awake () {
		myCollider = gameObject.GetComponent<BoxCollider>();
		myTransform = gameObject.GetComponent<Transform>();
        myAudioSource = gameObject.GetComponent<AudioSource>();	
		myAudioSource.minDistance = 5f;

		isAlive = true;
		
		// The car starts at speedMin and accelerates to a cruise speed drawn once per car from
		// speedMin to speedMax.
		speedOriginal = Random.Range(speedMin, speedMax);
		speedActual = speedMin;
		speedTarget = speedOriginal;
		
		timeToCheckForwardActual = 0f;
		timeChangeRail = timeDelayChangeRail;
		
		hiddenColliders.SetActive(false);
		
		// Renderers start off. Update shows them once the car is within distanceForwardHide of the
		// player.
		HideCar();
	}
	
	/// <summary>
	/// Caps the vertical speed of the physics body after a crash. Beyond ±5 it is set to ±4 (±3 and
	/// ±2 for heavy cars), so the new value lands a little under the threshold.
	/// </summary>
	void FixedUpdate () {
		
		if (trafficBody != null) {
			
			if (!isHeavyCar) {
				
				if (trafficBody.velocity.y > 5f) {
					
					trafficBody.velocity = new Vector3(trafficBody.velocity.x, 4f, trafficBody.velocity.z);
				} else if (trafficBody.velocity.y < -5f) {
					
					trafficBody.velocity = new Vector3(trafficBody.velocity.x, -4f, trafficBody.velocity.z);
				}
			} else {
				
				if (trafficBody.velocity.y > 3f) {
					
					trafficBody.velocity = new Vector3(trafficBody.velocity.x, 2f, trafficBody.velocity.z);
				} else if (trafficBody.velocity.y < -3f) {
					
					trafficBody.velocity = new Vector3(trafficBody.velocity.x, -2f, trafficBody.velocity.z);
				}
			}
		}
	}
	
	void Update () {
		
		if (isAlive) {

			//Acceleration / Deceleration
			if (speedTarget != speedActual) {
				
				// isBreaking is checked first, so when both brake flags are set the normal brake
				// rate is used, not the emergency rate.
				// A target above the actual speed is reached by accelerating, even while braking.
				if (isBreaking && speedActual > speedTarget) {
					
					speedActual -= speedChangeBrake * Time.deltaTime;
					if (speedActual < speedTarget) {
						speedActual = speedTarget;
					}
				} else if (isBreakingEmergency && speedActual > speedTarget) {
					
					speedActual -= speedChangeBrakeEmergency * Time.deltaTime;
					if (speedActual < speedTarget) {
						speedActual = speedTarget;
					}
				} else {
					
					// Example: an acceleration of 3 at 50 frames per second adds 0.06 per frame,
					// so going from 35 to 50 takes 5 seconds. The clamp stops overshoot.
					speedActual += speedChangeAcceleration * Time.deltaTime;
					if (speedActual > speedTarget) {
						speedActual = speedTarget;
					}
				}
				
			} else {
				
				// Reaching the target ends any braking and turns the brake lights off.
				if (isBreaking || isBreakingEmergency) {
					
					isBreaking = false;
					isBreakingEmergency = false;
					TurnBrakeLights(false);
				}
			}
			
			//Rotate wheels
			for (int i = 0; i < wheelsObjects.Length; i++) {
				
				// Wheels spin at a fixed 240 degrees per second about local x, whatever the car's
				// speed.
				wheelsObjects[i].transform.Rotate(new Vector3(wheelsTurnSpeed * Time.deltaTime, 0, 0));
			}
			
			//Check forward
			timeToCheckForwardActual += Time.deltaTime;
			if (timeToCheckForwardActual >= timeToCheckForward) {
				
				// A car in the middle of a lane change skips the forward check, so its speed
				// target stays as it was when the change began.
				if (!isChangingRail) {
					CheckForward();	
				}
				
				if (isAlive) {
					
					CheckTrafficDisaster();
				}
				timeToCheckForwardActual = 0f;
			}
			
			//Check change rail
			if (timeChangeRail > 0) {
				
				timeChangeRail -= Time.deltaTime;
				if (timeChangeRail < 0) {
					
					timeChangeRail = 0;
				}
			}
			
			// A lane change is tried only when the target differs from the cruise speed, for
			// example after CheckForward matched a slower car ahead without braking, and no
			// braking or change is under way. The cooldown resets whether or not a lane was found.
			if (speedTarget != speedOriginal && timeChangeRail == 0 && !isBreaking && !isBreakingEmergency && !isChangingRail) {
				
				CheckChangeRail();
				timeChangeRail = timeDelayChangeRail;
			}
			
			//Translate forward
			if (GetComponent<Rigidbody>() == null && isAlive) {
                // The transform moves the car only while no Rigidbody exists; after one is added,
                // the physics body moves it. Translate uses local axes, so forward follows the
                // car's facing.
                myTransform.Translate(Vector3.forward * speedActual * Time.deltaTime);
				
				//Check changing rail
				if (isChangingRail) {
					
					if (timeBlinkLightsBeforeStartFlag >= timeBlinkLightsBeforeStart) {
						
						// Sideways speed is a twelfth of the forward speed: at 48 units per second
						// the car moves 4 units per second across.
						Vector3 interpolatedPosition = Vector3.right * speedActual / 12 * Time.deltaTime;
						
						// When this step would reach or pass the destination,
						// CheckArrivedAtNewRail ends the change and x is set exactly to the lane's
						// x instead of overshooting.
						if (CheckArrivedAtNewRail(interpolatedPosition.x)) {
                            myTransform.position = new Vector3(railPositionDestination, myTransform.position.y, myTransform.position.z);
		                } else if (isChangingRail) {
		                    
		                    if (isChangingLeft) {
		                        myTransform.Translate(-interpolatedPosition);  
		                    } else {
		                        myTransform.Translate(interpolatedPosition);  
		                    }
		                }
					} else {
						
						timeBlinkLightsBeforeStartFlag += Time.deltaTime;
					}
				}
			}
		}
		
		//Blink lights
		if (isLeftTurnLightOn || isRightTurnLightOn) {
			
			// This runs even after a crash, so the hazard signals set by TurnSignalLights(true, 0)
			// keep blinking.
			timeBlinkLightsflag += Time.deltaTime;
			if (timeBlinkLightsflag >= timeBlinkLightsInterval) {
				
				// Subtracting the interval keeps the leftover time, so the blink rhythm does not
				// drift with frame length.
				timeBlinkLightsflag -= timeBlinkLightsInterval;
				if (isLeftTurnLightOn){
					
					if (isLeftTurnActualOn) {
						isLeftTurnActualOn = false;
					} else {
						isLeftTurnActualOn = true;
					}
				}
				
				if (isRightTurnLightOn) {
					
					if (isRightTurnActualOn) {
						isRightTurnActualOn = false;
					} else {
						isRightTurnActualOn = true;
					}
				}
			}
		}
		
		if (!GamePlayController.IsGameEnded) {

			//hide
			if (isVisible && myTransform.position.z > playerObject.transform.position.z + distanceForwardHide) {
				// The isVisible checks make hiding and showing happen only on the frame the car
				// crosses distanceForwardHide.
				HideCar();
			} else if (!isVisible && myTransform.position.z < playerObject.transform.position.z + distanceForwardHide) {
				ShowCar();
			}
			
			if (myTransform.position.z < playerObject.transform.position.z - distanceBackwardDestroy) {
				
				// Cars more than 200 units behind the player are removed. DeleteCar is called on
				// the controller before the object is destroyed.
				gameplayController.DeleteCar(gameObject);
				Destroy(gameObject);
				
			}
			
			if (myTransform.position.z > playerObject.transform.position.z + distanceForwardTranslate) {
				
				// With int arguments Random.Range excludes the upper bound, so this is 0 or 1 with
				// equal chance.
				int rndDestroyTranslate = Random.Range(0, 2);
				
				if (rndDestroyTranslate == 0) {
					
					// A recycled car reappears 160 units (200 × 0.8) behind the player, inside the
					// 200-unit removal limit, and keeps its lane x and height.
					myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, playerObject.transform.position.z - distanceBackwardDestroy * 0.8f);
				} else {
					
					gameplayController.DeleteCar(gameObject);
					Destroy(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Only hits with the player, a traffic car or an AI car end AI control and apply forces. Any
	/// collision plays a crash sound.
	/// </summary>
	void OnCollisionEnter (Collision col) {
		
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "trafficCar" || col.gameObject.tag == "AICar") {
			
			if (isAlive) {
				
				isAlive = false;
                // The first such hit ends driving. If CheckTrafficDisaster already added a
                // Rigidbody, that body is reused and the setup below, including PrepareCarForHit,
                // is skipped.
                trafficBody = gameObject.GetComponent<Rigidbody>();
                if (trafficBody == null) {

                    trafficBody = gameObject.AddComponent<Rigidbody>();
                    trafficBody.isKinematic = false;
                    trafficBody.useGravity = true;
                    // Heavy cars get more drag and cannot rotate about x, so they cannot pitch.
                    if (isHeavyCar) {

                        trafficBody.mass = 0.25f;
                        trafficBody.drag = 0.8f;
                        trafficBody.angularDrag = 0.4f;
                        trafficBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    } else {

                        trafficBody.mass = 0.25f;
                        trafficBody.drag = 0.1f;
                        trafficBody.angularDrag = 0.1f;
                    }
                    trafficBody.interpolation = RigidbodyInterpolation.Interpolate;
                    trafficBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		
                    // Both signals on (light 0) act as hazard lights for the wrecked car.
                    TurnSignalLights(true, 0);
                    TurnBrakeLights(false);

					PrepareCarForHit();
				}
			} else {
				
				trafficBody = gameObject.GetComponent<Rigidbody>();
			}
			
            if (col.rigidbody != null) {

				// The relative velocity is shared out by mass. Example: with both masses 0.25 and
				// a relative velocity of 20 along z, hitVelocity is 10 and hitForce is 2.5.
				Vector3 hitVelocity = col.rigidbody.mass * col.relativeVelocity / (trafficBody.mass + col.rigidbody.mass);
			    Vector3 hitForce = hitVelocity * trafficBody.mass;
					
                if (col.gameObject.tag == "Player") {
					
					PlayerControl playerControl = col.gameObject.GetComponent<PlayerControl>();
                    playerControl.ApplyHitForce(hitForce);
				}
				
				if (col.gameObject.tag == "trafficCar") {
					
					// Against another traffic car, the push is scaled by 30 and applied to this
					// car's body.
					trafficBody.AddForce (hitForce * 30);
				}
				
				if (col.gameObject.tag == "Player" || col.gameObject.tag == "AICar") {
					
					// Against the player or an AI car, the scaled force only decides whether the
					// car spins. Continuing the example, 2.5 × 30 = 75 along z lies outside (−15,
					// 15), so no torque is added.
					Vector3 hitForceApplied = hitForce * 30;
					
					bool addTorque = false;
					if (hitForceApplied.z > 0 && hitForceApplied.z < 15) {
						
						addTorque = true;
					} else if (hitForceApplied.z < 0 && hitForceApplied.z > -15) {
						
						addTorque = true;
					}
					
					if (addTorque) {
						
						// Spin direction depends on the yaw quadrant. Yaw in [0, 90) or [180, 270)
						// turns with +500 about y, and yaw in [90, 180) or [270, 360) with −500.
						if (myTransform.localRotation.eulerAngles.y >= 0 && myTransform.localRotation.eulerAngles.y < 90
							|| myTransform.localRotation.eulerAngles.y >= 180 && myTransform.localRotation.eulerAngles.y < 270)  
						{
							trafficBody.AddTorque(new Vector3(0, 500, 0));
						}else if(myTransform.localRotation.eulerAngles.y >= 90 && myTransform.localRotation.eulerAngles.y < 180 
								|| myTransform.localRotation.eulerAngles.y >= 270 && myTransform.localRotation.eulerAngles.y < 360)  
						{
							trafficBody.AddTorque(new Vector3(0, -500, 0));
						}
					}
				}
			}
		}
		
		if (PlayerPrefsManager.enableSFX) {
			// With ints, Random.Range(0, Length) can pick any clip, including the last.
			myAudioSource.PlayOneShot(sfxCrash[Random.Range(0, sfxCrash.Length)], PlayerPrefsManager.sfxCrashVolume);
		}
	}
	
	#endregion
	
	#region Custom
	
	/// <summary>
	/// railPosition is the index of the car's lane in _railsPositions. The direction flag selects
	/// which set of arrival tests CheckArrivedAtNewRail uses.
	/// </summary>
	public void LoadData (UIManager _uiManager, GamePlayController _gameplayController, GameObject _playerObject, Transform[] _railsPositions, int _railPosition, bool _isInRightDirection) {
		
		uiManager = _uiManager;
		playerObject = _playerObject;
		gameplayController = _gameplayController;
		railsPositions = _railsPositions;
		railPosition = _railPosition;
		isInRightDirection = _isInRightDirection;
	}
	
	/// <summary>
	/// If another traffic car is within 5 units straight ahead, this car is turned into a physics
	/// body before contact, once. It stays upright and keeps its height.
	/// </summary>
	void CheckTrafficDisaster () {
		
        RaycastHit rayMiddle;
		
		Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
		
		if (Physics.Raycast(rayPosition, transform.forward, out rayMiddle, 5)) {
			
			// The Rigidbody check makes this happen only once. isAlive stays true, so the car
			// keeps braking and signalling, but Update no longer translates it.
			if (rayMiddle.collider.gameObject.tag == "trafficCar" && GetComponent<Rigidbody>() == null) {
				
				Rigidbody tempBody = gameObject.AddComponent<Rigidbody>();
    		    tempBody.isKinematic = false;
			    tempBody.useGravity = true;
			    tempBody.mass = 0.1f;
			    tempBody.drag = 0.5f;
			    tempBody.interpolation = RigidbodyInterpolation.Interpolate;
			    tempBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				tempBody.angularDrag = 0.3f;
				tempBody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY;
				
                TurnSignalLights(true, 0);
                TurnBrakeLights(false);

				PrepareCarForHit();
			}
		}
	}
	
	/// <summary>
	/// Casts three forward rays up to 250 units long, 2 units above the pivot, from the centre and
	/// from each half-width edge. Each hit on a traffic car or the player records the
	/// pivot-to-pivot distance, and 2000 means nothing was found. A fourth ray, from the side of
	/// the nearest hit, then decides the target speed and brake flags.
	/// </summary>
	void CheckForward () {
		
        RaycastHit rayMiddle, rayLeft, rayRight;
		
		float rayLeftDist = 2000;
		float rayRightDist = 2000;
		float rayMiddleDist = 2000;
		
		Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
		
		//Check middle
		if (Physics.Raycast(rayPosition, transform.forward, out rayMiddle, distanceToCheckForward)) {
			
			if (rayMiddle.collider.gameObject.tag == "trafficCar" || rayMiddle.collider.gameObject.tag == "Player") {
				
				rayMiddleDist = Vector3.Distance(rayMiddle.collider.gameObject.transform.position, myTransform.position);
			}
		}
		
		//Check left
		rayPosition = new Vector3(transform.position.x - myCollider.bounds.size.x / 2, transform.position.y + 2, transform.position.z);
		if (Physics.Raycast(rayPosition, transform.forward, out rayLeft, distanceToCheckForward)) {
			
			if (rayLeft.collider.gameObject.tag == "trafficCar" || rayLeft.collider.gameObject.tag == "Player") {
				
				rayLeftDist = Vector3.Distance(rayLeft.collider.gameObject.transform.position, myTransform.position);
			}
		}

		//Check right
		rayPosition = new Vector3(transform.position.x + myCollider.bounds.size.x / 2, transform.position.y + 2, transform.position.z);
		if (Physics.Raycast(rayPosition, transform.forward, out rayRight, distanceToCheckForward)) {
			
			if (rayRight.collider.gameObject.tag == "trafficCar" || rayRight.collider.gameObject.tag == "Player") {
				
				rayRightDist = Vector3.Distance(rayRight.collider.gameObject.transform.position, gameObject.transform.position);
			}	
		}
			
		float rayNewdistance = 0;
		
		// The side with the strictly nearest hit is cast again; ties or no hits fall to the
		// centre. Example: left 30, middle 2000 and right 2000 give an offset of minus half the
		// width.
		if (rayLeftDist < rayRightDist && rayLeftDist < rayMiddleDist) {
			
			rayNewdistance = -(myCollider.bounds.size.x / 2);
			
		} else if(rayRightDist < rayLeftDist && rayRightDist < rayMiddleDist) {
			
			rayNewdistance = myCollider.bounds.size.x / 2;
		}else{
			rayNewdistance = 0;
		}
		
		rayPosition = new Vector3(transform.position.x + rayNewdistance, transform.position.y + 2, transform.position.z);
		if (Physics.Raycast(rayPosition, transform.forward, out rayMiddle, distanceToCheckForward)) {
			
			// A hit on any other object only sets somethingInFront and leaves speed and brakes
			// unchanged.
			if (rayMiddle.collider.gameObject.tag == "trafficCar" || rayMiddle.collider.gameObject.tag == "Player") {

				//reset vars
				bool hasPlayerInFront = false;
				bool hasTrafficCarInFront = true;
				bool hasBreakLightsOn = false;
				
				float distanceToCarInFront = 0;
				float speedCarInFront = 0;
				float speedIntentionCarInFront = 0;
				
				//check distance to trafficCar
				distanceToCarInFront = Vector3.Distance(rayMiddle.collider.gameObject.transform.position, myTransform.position);

				if (rayMiddle.collider.gameObject.tag == "trafficCar") {

					TrafficCarBehaviour nextTrafficCar = rayMiddle.collider.gameObject.GetComponent<TrafficCarBehaviour>();
					hasPlayerInFront = false;

                    if (nextTrafficCar != null) {

                        // A wrecked car ahead, or one without this component, is treated as an
                        // obstacle and the car stops for it.
                        if (nextTrafficCar.isAlive) {

                            hasTrafficCarInFront = true;
                            speedCarInFront = nextTrafficCar.SpeedActual;
                            speedIntentionCarInFront = nextTrafficCar.SpeedTarget;
                            hasBreakLightsOn = nextTrafficCar.IsBreaking;
                        } else {

                            hasTrafficCarInFront = false;
                            speedCarInFront = 0f;
                            speedIntentionCarInFront = 0f;
                            hasBreakLightsOn = false;
                        }
                    } else {

                        hasTrafficCarInFront = false;
                        speedCarInFront = 0f;
                        speedIntentionCarInFront = 0f;
                        hasBreakLightsOn = false;
                    }
				} else if (rayMiddle.collider.gameObject.tag == "Player") {
					hasPlayerInFront = true;
				}
				
				//Reduce speed if distance < distanceKeepSafe
				if (hasPlayerInFront) {
					
					// The player ahead always means an emergency stop toward speed 0.
					isBreakingEmergency = true;
					isBreaking = false;
					speedTarget = 0f;
					TurnBrakeLights(true);
				} else if (hasTrafficCarInFront) {
				
					if (distanceToCarInFront < distanceKeepSafe) {

						// Within 10 units the speed jumps straight to the front car's. Within 40
						// the car brakes to that speed if it is faster, and otherwise targets 90%
						// of it. Example: at 45 behind a car at 30, 25 units away, the target
						// becomes 30.
						if (distanceToCarInFront < distanceKeepSafe / 4) {
							
							isBreakingEmergency = true;
							isBreaking = true;
                            speedActual = speedCarInFront;
                            speedTarget = speedCarInFront;
							TurnBrakeLights(true);
						} else if (speedActual > speedCarInFront) {
							
							isBreakingEmergency = true;
							isBreaking = true;
                            speedTarget = speedCarInFront;
							TurnBrakeLights(true);
						} else {

							isBreakingEmergency = false;
							isBreaking = true;
                            speedTarget = speedCarInFront * 0.9f;
							TurnBrakeLights(true);
						}
					} else {

						// Further than 40 away, a faster car brakes toward 70% of the front car's
						// speed. A slower car targets the lower of its own cruise speed and the
						// front car's speed.
						if (speedActual > speedCarInFront) {
							
							isBreakingEmergency = false;
							isBreaking = true;
                            speedTarget = speedCarInFront * 0.7f;
							TurnBrakeLights(true);
						} else {

							if (speedOriginal <= speedCarInFront) {
								
								speedTarget = speedOriginal;
							} else {
								
                                speedTarget = speedCarInFront;
							}
						}
					}
				} else {
					
					isBreakingEmergency = true;
					isBreaking = true;
					speedTarget = 0f;
					TurnBrakeLights(true);
				}
			}
			somethingInFront = true;
		} else {

			// Nothing ahead: the brakes are let go, so the car accelerates back to its cruise speed.
			isBreaking = false;
			isBreakingEmergency = false;
			TurnBrakeLights(false);
			speedTarget = speedOriginal;
			somethingInFront = false;
		}
	}
	
	/// <summary>
	/// Picks a free neighbouring lane. The outer lanes (index 0 and the last) block one side, and
	/// any traffic car within 40 units along z in a neighbouring lane blocks that side. The car's
	/// own lane is neither neighbour, so finding itself changes nothing. With a single rail, both
	/// sides start blocked and nothing happens.
	/// </summary>
	void CheckChangeRail () {
		
		bool hasLeftFree = true;
		bool hasRightFree = true;
		
		if (railPosition == 0) {
			hasLeftFree = false;
		}
		
		if (railPosition == railsPositions.Length - 1) {
			hasRightFree = false;
		}
		
		GameObject[] otherCars = GameObject.FindGameObjectsWithTag("trafficCar");
		
		if (hasLeftFree || hasRightFree) {
			
			float distanceToSearch = 40;
			
			for (int i = 0; i < otherCars.Length; i++) {
				if (otherCars[i].transform.position.z > gameObject.transform.position.z - distanceToSearch) {
					
					if (otherCars[i].transform.position.z < gameObject.transform.position.z + distanceToSearch) {
						
						TrafficCarBehaviour nextTrafficCar = otherCars[i].GetComponent<TrafficCarBehaviour>();
						
						if (nextTrafficCar != null) {

							if (hasLeftFree && nextTrafficCar.RailPosition == railPosition - 1) {
								
								hasLeftFree = false;
							}
							if (hasRightFree && nextTrafficCar.RailPosition == railPosition + 1) {
								
								hasRightFree = false;
							}
						}
					}
				}
				
				if (!hasLeftFree && !hasRightFree) {
					
					break;
				}
			}
			
			int rndRailShift;

			if (hasLeftFree && hasRightFree) {
				
				// Random.Range(1, 3) gives 1 (left) or 2 (right). These codes match the light
				// numbers used by TurnSignalLights.
				rndRailShift = Random.Range(1, 3);
			} else if(hasLeftFree){
				
				rndRailShift = 1;
			} else if (hasRightFree) {
				
				rndRailShift = 2;
			} else {
				
				rndRailShift = 0;
			}
			
			if (rndRailShift != 0) {
				
				isChangingRail = true;
				if (rndRailShift == 1) {
					
					isChangingLeft = true;
					railPositionDestination = railsPositions[railPosition - 1].position.x;
				} else if (rndRailShift == 2) {
					
					isChangingLeft = false;
					railPositionDestination = railsPositions[railPosition + 1].position.x;
				}
				
				TurnSignalLights(true, rndRailShift);
			} else {
				
				// With no free lane, the change flag and signals are cleared, and Update waits the
				// full cooldown before trying again.
				isChangingRail = false;
				
				TurnSignalLights(false, rndRailShift);
			}
		}
	}
	
	/// <summary>
	/// Predicts x after this frame's sideways step and reports whether it reaches the destination.
	/// Arrival also calls FinishedChangingRail, which updates railPosition. The tests are mirrored
	/// when isInRightDirection is false, because Translate moves along the car's local x, whose
	/// world direction depends on the car's facing.
	/// </summary>
	bool CheckArrivedAtNewRail (float interpolatedPositionX) {
		
        bool hasArrived = false;

        if (isInRightDirection) {
			
            if (isChangingLeft) {
                
                if (myTransform.position.x - interpolatedPositionX  <= railPositionDestination) {
					
					FinishedChangingRail();
				    hasArrived = true;
                }
            } else {
				
                if (myTransform.position.x + interpolatedPositionX >= railPositionDestination) {
					
					FinishedChangingRail();
				    hasArrived = true;
                }
            }
        } else {
            if (isChangingLeft) {
                
                if (myTransform.position.x + interpolatedPositionX >= railPositionDestination) {
					
					FinishedChangingRail();
				    hasArrived = true;
                }
            } else {
				
                if (myTransform.position.x - interpolatedPositionX <= railPositionDestination) {
					
					FinishedChangingRail();
				    hasArrived = true;
                }
            }
        }
		
		return hasArrived;
	}
	
	void FinishedChangingRail () {
		
		if (isChangingLeft) {
			
			railPosition = railPosition - 1;
		} else {
			
			railPosition = railPosition + 1;
		}
		
		isChangingRail = false;
		
		// Resetting the blink delay makes the next lane change signal for the full 2.5 seconds
		// again.
		timeBlinkLightsBeforeStartFlag = 0f;
		
		TurnSignalLights(false, 0);
	}
	
	/// <summary>
	/// _whichLight 1 is left, 2 is right and 0 is both. When turning off, the argument is ignored
	/// and all signals are cleared. The lit phase is set at once, so the lamp shows immediately
	/// rather than after the first 0.5 second toggle.
	/// </summary>
	void TurnSignalLights (bool _lightsOn, int _whichLight) {
		
		if (_lightsOn) {
			
			if (_whichLight == 2 || _whichLight == 0) {
				
				isRightTurnLightOn = true;
                isRightTurnActualOn = true;
			}
			
			if (_whichLight == 1 || _whichLight == 0) {
				
				isLeftTurnLightOn = true;
                isLeftTurnActualOn = true;
			}
		} else {
		
			isLeftTurnLightOn = false;
            isRightTurnLightOn = false;
            isRightTurnActualOn = false;
            isLeftTurnActualOn = false;
		}
	}
	
	/// <summary>
	/// Only records the state, which is exposed through IsBreakActualOn.
	/// </summary>
	void TurnBrakeLights (bool _lightsOn) {
		
		isBreakActualOn = _lightsOn;
	}
	
	/// <summary>
	/// Tests whether this car's collider box, grown by _distanceMinX and _distanceMinZ on each
	/// side, overlaps any listed car's box in x and z. It stops at the first overlap, and an empty
	/// list gives false. Each entry must carry a TrafficCarBehaviour whose Awake has run, because
	/// its MyCollider is read. Example: cars 2 wide at x 0 and 3.5 do not overlap in x with
	/// _distanceMinX 0 (1 &lt; 2.5) but do with 2 (3 ≥ 2.5).
	/// </summary>
	public bool CheckSpawnOverlap (List<GameObject> _possibleObstacles, float _distanceMinX, float _distanceMinZ) {
		
		bool hitOther = false;
		
		if (_possibleObstacles.Count > 0) {
			for (int i = 0; i < _possibleObstacles.Count; i++) {
				
				TrafficCarBehaviour possibleObj = _possibleObstacles[i].GetComponent<TrafficCarBehaviour>();
				
				if (myTransform.position.x + myCollider.center.x - myCollider.bounds.size.x/2 - _distanceMinX <=  _possibleObstacles[i].transform.position.x + possibleObj.MyCollider.center.x + possibleObj.MyCollider.bounds.size.x/2) {
					
					if (myTransform.position.x + myCollider.center.x + myCollider.bounds.size.x/2 + _distanceMinX >=  _possibleObstacles[i].transform.position.x + possibleObj.MyCollider.center.x - possibleObj.MyCollider.bounds.size.x/2) {
						
						if (myTransform.position.z + myCollider.center.z - myCollider.bounds.size.z/2 - _distanceMinZ <=  _possibleObstacles[i].transform.position.z + possibleObj.MyCollider.center.z + possibleObj.MyCollider.bounds.size.z/2) {
							
							if (myTransform.position.z + myCollider.center.z + myCollider.bounds.size.z/2 + _distanceMinZ >=  _possibleObstacles[i].transform.position.z + possibleObj.MyCollider.center.z - possibleObj.MyCollider.bounds.size.z/2) {
								
								hitOther = true;
								
								break;
							}
						}
					}
				}
			}
		}
		
		return hitOther;
	}

	/// <summary>
	/// Only the renderers in otherRenderers are toggled; colliders and driving continue while the
	/// car is hidden.
	/// </summary>
	void HideCar () {
		
		isVisible = false;
		
		for (int i = 0; i < otherRenderers.Length; i++) {
			
			otherRenderers[i].enabled = false;
		}
	}
	
	void ShowCar () {
		
		isVisible = true;
		
		for (int i = 0; i < otherRenderers.Length; i++) {
			
			otherRenderers[i].enabled = true;
		}
	}

	/// <summary>
	/// Swaps the car's main box collider for the hiddenColliders set, which is used once the car is
	/// a physics body.
	/// </summary>
	void PrepareCarForHit () {

        MyCollider.enabled = false;
        if (hiddenColliders != null) {

            hiddenColliders.SetActive(true);
        }
	}
	
	#endregion
}
