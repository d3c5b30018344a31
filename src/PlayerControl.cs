/*
 * Drives the player car: FixedUpdate works out forward speed from the nitro, brake and accelerate
 * flags, takes away a drag that grows with speed, works out side speed from the accelerometer tilt
 * or the left/right flags, and writes both to the Rigidbody velocity. Update drains or refills
 * nitro and mirrors it to the UI bar, tilts the bodywork and spins the tires from those same
 * speeds, and starts or stops skid marks. The collision callbacks set the street-bound flags that
 * both loops read. ApplyHitForce turns wall contact into health loss and can set the static
 * IsExploding flag, which later steps check. carSpeed and carAcceleration stay zero until
 * SetCarStats assigns them, and the speed ratios in both loops divide by carSpeed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime;

//Control de flechas izquierda derecha, y espacio para brake/drift

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Seconds left before another vibration may fire. Update counts it down and MakeVibration
    /// resets it to vibrationDelay.
    /// </summary>
    float vibrationCounter;
    float vibrationDelay = 2f;

    /// <summary>
    /// Awake sets their brightness once, halving it when exactly four flares are assigned.
    /// </summary>
    public LensFlare[] flaresFront = new LensFlare[4];
    public GameObject[] collidersFront = new GameObject[4];

    /// <summary>
    /// Prefab spawned at the first contact point of each traffic or AI car hit, parented to this
    /// car and destroyed after 2 seconds.
    /// </summary>
    public GameObject sparkParticles;

    /// <summary>
    /// ApplyHitForce starts it once health is at or below 0.25 and it isn't already playing.
    /// </summary>
    public ParticleSystem smokeParticles;

    //Spark particles in local
    public GameObject sparkParticlesLocal;
    /// <summary>
    /// ParticleSystem on sparkParticlesLocal. It plays while a street bound is touched and stops
    /// when contact ends.
    /// </summary>
    ParticleSystem sparkParticlesLocalReal;
    /// <summary>
    /// The left mark starts while sliding right (positive side speed) and the right mark while
    /// sliding left. IsBreaking starts both, and their IsMarking state also adds drag in
    /// FixedUpdate.
    /// </summary>
    public WheelMarksScript wheelLeftMark;
    public WheelMarksScript wheelRightMark;

    /// <summary>
    /// Destroyed in Awake on day levels. spotLightTransform then stays null, and Update checks for
    /// that.
    /// </summary>
    public GameObject spotLight;
    Transform spotLightTransform;

    /// <summary>
    /// Found under the Bodywork children TurboLeft and TurboRight. Only the IsNitro setter plays or
    /// stops them.
    /// </summary>
    ParticleSystem nitroLeftParticles;
    ParticleSystem nitroRightParticles;

    /// <summary>
    /// The min/max stats are only exposed through getters here. SetCarStats does not clamp its
    /// inputs to them.
    /// </summary>
    private float statsAccelerationMin = 22f;
    private float statsAccelerationMax = 44f;

    //Stats de velocidad
    private float statsSpeedMin = 11000f;
    private float statsSpeedMax = 28000f;
    //Estadisticas de armor
    private float statsArmorMin = 0.05f;
    private float statsArmorMax = 0.75f;

    //Stats de nitro
    private float statsNitroMin = 2f;
    private float statsNitroMax = 5f;


    /// <summary>
    /// Share of a full tank regained per second while not boosting, so an empty tank refills in 1 /
    /// 0.05 = 20 seconds.
    /// </summary>
    private float nitroRecharge = 0.05f;
    /// <summary>
    /// Under nitro each physics step adds carAcceleration × 2.5, but only while speed is below
    /// carSpeed × 1.05.
    /// </summary>
    private float nitroSpeedMultiplier = 2.5f;
    private float nitroSpeedMaxMultiplier = 1.05f;

    //Velocidades iniciales
    float carSpeedLoseDefault; //Lo que pierdes de velocidad by default
    float carHandlingDefault; //lo que pierdes de handling by default
    /// <summary>
    /// actualSpeedForward is reset to three times this value (3000) in Start and during the camera
    /// pan or countdown.
    /// </summary>
    float carSpeedDefault = 1000f;
    /// <summary>
    /// Hard limit on the size of actualSpeedSide and the divisor for the tilt and steering angle
    /// ratios. In gyro mode the reachable side speed is also scaled by forward speed / carSpeed.
    /// </summary>
    float carHandling = 5200f;
    /// <summary>
    /// Applied per physics step, not per second, because the forward-speed changes do not multiply
    /// it by a time step.
    /// </summary>
    float carAcceleration;
    float carSpeed;
    float carArmor;
    /// <summary>
    /// Seconds a full tank lasts. Update subtracts deltaTime / carNitro, so a value of 4 empties a
    /// full tank in 4 seconds.
    /// </summary>
    float carNitro;
    /// <summary>
    /// Fraction of the tank, kept between 0.001 and 1. The 0.001 floor matches the IsNitro setter's
    /// &gt; 0.001 test, so an empty tank refuses boost.
    /// </summary>
    float actualNitro;

    //Angulo de las ruedas y el angulo de constantemente girar ruedas
    float tireMaxAngleRotation = 14f;
    //Angulo de la carroceria y el angulo de inclinar la carroceria
    float bodyworkMaxAngleRotation = 6f;
    float bodyworkMaxAngleTiltHorizontal = 4f;
    float bodyworkMaxAngleTiltVertical = 3f;
    /// <summary>
    /// Pitch in degrees, clamped to ±3. Nitro lowers it at 4°/s, braking raises it at 16°/s, and
    /// otherwise it eases back to 0 at 8°/s.
    /// </summary>
    float bodyworkActualAngleTiltVertical;
    float bodyworkSpeedAccelerationTiltVertical = 4f; //Velocidad de inclinacion de subida
    float bodyworkSpeedBreakTiltVertical = 16f; //Velocidad de bajada
    float bodyworkSpeedDefaultTiltVertical = 2f; //Velocidad de enderezar carroc


    //Objetos del carro
    GameObject bodyworkObject;
    GameObject tireObjectFrontLeft;
    GameObject tireObjectFrontRight;
    GameObject tireObjectBackLeft;
    GameObject tireObjectBackRight;
    /// <summary>
    /// World y of the back-left tire, captured in Start. Update pins every tire to this height each
    /// frame.
    /// </summary>
    float initialTireHeight;

    //Velocidades actuales
    float actualSpeedForward;
    /// <summary>
    /// Positive values move toward +x: isRight adds to it, and touching the right bound zeroes
    /// positive values.
    /// </summary>
    float actualSpeedSide;
    /// <summary>
    /// Accumulated tire spin angle in degrees. It grows by 0.2 × forward speed × deltaTime each
    /// frame and is never reduced.
    /// </summary>
    float actualRotationWheels;

    //Booleanos principales
    bool isBreaking;
    bool isNitro;
    bool isAccelerating;
    bool isLeft;
    bool isRight;
    /// <summary>
    /// Set in OnCollisionEnter and cleared in OnCollisionExit, matched by the bound object's name.
    /// </summary>
    bool isTouchingBoundLeft;
    bool isTouchingBoundRight;
    /// <summary>
    /// True when forward speed is above 80% of carSpeed. Recomputed each physics step, and only car
    /// hits while it is true (or while exploding) trigger slow motion.
    /// </summary>
    bool isAtHighSpeed;

    //Referencias
    DamageEffect damageEffect;
    UIManager uiManager;
    GamePlayController gameplayController;
    SceneTransitionOptions sceneTransitionOptions;
    PlayerEngine playerEngine;
    AccelerometerControllerPribevo accelerometerController;
    Rigidbody myRigidbody;
    Transform myTransform;

    //Distance and speed traveled
    float distanceTraveled;
    /// <summary>
    /// The Rigidbody's z velocity, copied each frame together with distanceTraveled.
    /// </summary>
    float speedTravel;

    //Brakelights
    public LensFlare flareLeftBrake;
    public LensFlare flareRightBrake;
    //Brakelight brightness values
    float flareOff = 0.35f;
    /// <summary>
    /// Awake sets both brake lights to 0, so they stay dark until EnableBacklights or the countdown
    /// branch of FixedUpdate sets them to flareOff.
    /// </summary>
    float flareOn = 0.45f;
    /// <summary>
    /// Recomputed only in the keyboard branch as 26 × the step size. At speed 20000 and a 0.02 s
    /// step, the step is 0.42 × 20000 × 0.02 = 168, so the limit is 4368. The drift threshold in
    /// Update reuses the last value.
    /// </summary>
    float maxSideSpeed;
    /// <summary>
    /// Health fraction from 1 down to 0. ApplyHitForce clamps it at 0, and the UI reads it through
    /// UIManager.UpdatePlayerHealth.
    /// </summary>
    float carHealth = 1f;
    /// <summary>
    /// Static, so every PlayerControl instance shares it. Awake resets it so a reloaded scene
    /// starts with the car intact.
    /// </summary>
    public static bool IsExploding = false;

    //Getters and setters
    public float StatsAccelerationMin {
        get { return statsAccelerationMin; }
    }

    public float StatsAccelerationMax {
        get { return statsAccelerationMax; }
    }

    public float StatsSpeedMin {
        get { return statsSpeedMin; }
    }

    public float StatsSpeedMax {
        get { return statsSpeedMax; }
    }

    public float StatsArmorMin {
        get { return statsArmorMin; }
    }

    public float StatsArmorMax {
        get { return statsArmorMax; }
    }

    public float StatsNitroMin {
        get { return statsNitroMin; }
    }

    public float StatsNitroMax {
        get { return statsNitroMax; }
    }

    public float CarSpeed {
        get { return carSpeed; }
    }

    public float CarHandling {
        get { return carHandling; }
    }

    public float CarArmor {
        get { return carArmor; }
    }

    public float CarHealth {
        get { return carHealth; }
        set { carHealth = value; }
    }

    public GameObject BodyworkObject {
        get { return bodyworkObject; }
    }

    public float ActualSpeedForward {
        get { return actualSpeedForward; }
    }

    public float ActualSpeedSide {
        get { return actualSpeedSide; }
    }

    public float DistanceTraveled
    {
        get { return distanceTraveled; }
    }

    public float SpeedTravel
    {
        get { return speedTravel; }
    }

    public bool IsBreaking
    {
        get
        {
            return isBreaking;
        }
        set
        {
            // Marks start only on a false-to-true change while not exploding. The brake sound
            // plays only if either mark reports IsMarking after the start calls.
            if (!isBreaking && value && !IsExploding)
            {
				wheelLeftMark.StartMarking ();
				wheelRightMark.StartMarking ();

				if (wheelLeftMark.IsMarking || wheelRightMark.IsMarking) {
					//Sonido break
					playerEngine.ActivateBrakes();
				}
            }
            else if (isBreaking && (!value || IsExploding))
            {
				// Marks stop when the brake is released, or when the car explodes during an active
				// brake.
				wheelLeftMark.StopMarking ();
				wheelRightMark.StopMarking ();
            }

            // While exploding, the stored flag is forced false whatever was requested, so the
            // lights below also go to flareOff.
            if (!IsExploding)
            {
                isBreaking = value;
            }
            else
            {
                isBreaking = false;
            }

            // The brake lights follow the stored flag, not the requested value.
            if (isBreaking)
            {
                flareLeftBrake.brightness = flareOn;
                flareRightBrake.brightness = flareOn;
            }
            else
            {
                flareLeftBrake.brightness = flareOff;
                flareRightBrake.brightness = flareOff;
            }
        }
    }

    public bool IsNitro
    {
        get
        {
            return isNitro;
        }
        set
        {
            //Si el nitro es falso y lo quiero poner en verdadero y no ha acabado el nitro y no esta explotando


            if (value && actualNitro > 0.001f && !IsExploding)
            {
                // Boost turns on only with fuel above the floor and no explosion. Each true
                // assignment that passes replays the turbo sound. Any other request, including
                // false, stops the particles.
                nitroLeftParticles.Play();
                nitroRightParticles.Play();

                isNitro = value;

                playerEngine.ActivateTurbo();
            }
            else
            {
                nitroLeftParticles.Stop();
                nitroRightParticles.Stop();
                isNitro = false;
            }

            
        }
    }

    public bool IsAccelerating {
        get { return isAccelerating; }
        set { isAccelerating = value; }
    }

    public bool IsRight
    {
        get { return isRight; }
        set { isRight = value; }
    }

    public bool IsLeft
    {
        get { return isLeft; }
        set { isLeft = value; }
    }

    void Awake()
    {
        // Must run before anything reads the static flag in this scene.
        IsExploding = false;

        // Scene objects are looked up by name, so Awake relies on AccelerometerController,
        // GameController, GarageToRaceObject and DamageEffect existing.
        accelerometerController = GameObject.Find("AccelerometerController").GetComponent<AccelerometerControllerPribevo>();

        myRigidbody = gameObject.GetComponent<Rigidbody>();
        myTransform = gameObject.GetComponent<Transform>();

        GameObject GameController = GameObject.Find("GameController");
        uiManager = GameController.GetComponent<UIManager>();
        gameplayController = GameController.GetComponent<GamePlayController>();
        sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();

        // FindChild is Unity's older Transform child lookup. EngineSfx must carry the PlayerEngine
        // that gets the brake, turbo, side-hit and explosion calls.
        playerEngine = myTransform.FindChild("EngineSfx").GetComponent<PlayerEngine>();
       
        //Sacar referencias a las partes del carro
        bodyworkObject = myTransform.Find("Bodywork").gameObject;

        tireObjectFrontLeft= bodyworkObject.transform.Find("TireFrontLeft").gameObject;
        tireObjectFrontRight = bodyworkObject.transform.Find("TireFrontRight").gameObject;
        tireObjectBackLeft = bodyworkObject.transform.Find("TireBackLeft").gameObject;

		// The back-right tire is optional. Update null-checks it before rotating or pinning it.
		if (bodyworkObject.transform.Find ("TireBackRight") != null) {
			tireObjectBackRight = bodyworkObject.transform.Find("TireBackRight").gameObject;
		}
		
        sparkParticlesLocalReal = sparkParticlesLocal.GetComponent<ParticleSystem>();

        nitroLeftParticles = bodyworkObject.transform.Find("TurboLeft").GetComponent<ParticleSystem>();
        nitroRightParticles = bodyworkObject.transform.Find("TurboRight").GetComponent<ParticleSystem>();

        //Para que no se acumule mucho el brillo de las flaces delanteras luminosas, se disminuye el valor
        float flareValue = 0.45f;
        // Four front flares are halved to limit how much their glow adds up: 0.45 × 0.5 = 0.225.
        if (flaresFront.Length == 4) {
            flareValue *= 0.5f;
        }

        //Sacar informacion de foco de luz
        if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day)
        {
	        // Day levels drop the spotlight and keep the base flare value. Cloudy scales it by
	        // 1.05 and other times by 1.2, so a night car with four flares gets 0.225 × 1.2 =
	        // 0.27.
	        Destroy(spotLight);
        }
	    else
	    {
			spotLightTransform = spotLight.GetComponent<Transform>();

			if (sceneTransitionOptions.levelDayTime == LevelDayTime.Cloudy)
			{
				flareValue *= 1.05f;
			}
			else
			{
				flareValue *= 1.2f;
			}
	    }

        for (int i = 0; i < flaresFront.Length; i++) {
            flaresFront[i].brightness = flareValue;
        }

        //Damage effect
        damageEffect = GameObject.Find("DamageEffect").GetComponent<DamageEffect>();

        // Every spawn starts with a full tank.
        actualNitro = 1f;

        //Brakelights setup
        flareLeftBrake.brightness = 0f;
        flareRightBrake.brightness = 0f;
    }

    void Start()
    {
        // Captured in Start, before Update first moves any tire, so it is the tire's initial
        // height.
        initialTireHeight = tireObjectBackLeft.transform.position.y;

        // Initial forward speed of 3 × 1000 = 3000.
        actualSpeedForward = carSpeedDefault * 3;
        actualSpeedSide = 0f;
        actualRotationWheels = 0f;

		    // Brake lights come on after 4 seconds in TimeTrial or Leaderboard and after 5 seconds
		    // otherwise. Invoke finds the method by its string name.
		    if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial || sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		    {
			    Invoke("EnableBacklights", 4f);
		    }
		    else
		    {
			    Invoke("EnableBacklights", 5f);
		    }
    }

    void EnableBacklights()
    {
        flareLeftBrake.brightness = flareOff;
        flareRightBrake.brightness = flareOff;
    }

    void FixedUpdate()
    {
        // During the pan or countdown, forward speed is reset to 3000 at the start of every step,
        // so the acceleration and drag below only move it within that step.
        if (gameplayController.initialPanCamera.IsPanning || uiManager.IsCountdown)
        {
            actualSpeedForward = carSpeedDefault * 3;

            // Once the pan ends but the countdown still runs, the brake lights are raised to
            // flareOff.
            if (!gameplayController.initialPanCamera.IsPanning && uiManager.IsCountdown)
            {
                flareLeftBrake.brightness = flareOff;
                flareRightBrake.brightness = flareOff;
            }
        }

        if (!IsExploding)
        {
            // Only one input counts per step, in priority order: nitro, then brake, then
            // accelerate.
            if (isNitro)
            {
                // With carAcceleration 30, nitro adds 75 per step while speed is below carSpeed ×
                // 1.05.
                if (actualSpeedForward < carSpeed * nitroSpeedMaxMultiplier)
                {
                    actualSpeedForward += carAcceleration * nitroSpeedMultiplier;
                }
            }
            else if (isBreaking)
            {
                if (actualSpeedForward > 0)
                {
                    // Braking removes three steps of acceleration per physics step, and the result
                    // is floored at 0.
                    actualSpeedForward -= carAcceleration * 3f;
                }

                if (actualSpeedForward < 0)
                {
                    actualSpeedForward = 0f;
                }
            }
            else if (actualSpeedForward < carSpeed && isAccelerating)
            {
                // Plain acceleration stops adding once carSpeed is reached.
                actualSpeedForward += carAcceleration;
            }

            // Drag rises linearly with the speed ratio, and Lerp clamps the ratio to [0,1]. With
            // carSpeed 20000, acceleration 30 and speed 10000, drag is 15 for a net +15. At
            // carSpeed, drag equals the acceleration and growth stops.
            float subtractSpeed = Mathf.Lerp(0, carAcceleration, actualSpeedForward / carSpeed);

            actualSpeedForward -= subtractSpeed;

            if (isTouchingBoundLeft || isTouchingBoundRight)
            {
                // Scraping a bound adds 1.5 × the drag on top, for 2.5 × in total.
                actualSpeedForward -= subtractSpeed * 1.5f;
            }

            if (!isBreaking)
            {
                // When not braking, drifting (left mark while steering right, or right mark while
                // steering left) adds 0.6 × the drag.
                if ((wheelLeftMark.IsMarking && isRight) || (wheelRightMark.IsMarking && isLeft))
                {
                    actualSpeedForward -= subtractSpeed * 0.6f;
                }
            }

        }
        else
        {
            // When exploding, input is ignored and five times the normal drag slows the car,
            // floored at 0.
            float subtractSpeed = Mathf.Lerp(0, carAcceleration, actualSpeedForward / carSpeed);
            actualSpeedForward -= subtractSpeed * 5;

            if (actualSpeedForward < 0)
            {
                actualSpeedForward = 0;
            }
        }

        //For side speed, first we check if we're using the gyroscope, if so, use that value, if not, use input
        if (!IsExploding)
        {
            // Gyro mode sets side speed directly rather than building it up, and leaves it
            // unchanged during the pan or countdown. Lerp clamps the tilt at 1. At half speed with
            // handling 5200, a tilt of 0.4 gives 0.4 × 2600 = 1040.
            if (PlayerPrefsManager.enableGyro) {
                if (!gameplayController.initialPanCamera.IsPanning && !uiManager.IsCountdown) {
                    
                    float sideSpeedValue = accelerometerController.resultantRotation.x;
                    
                    if (sideSpeedValue > 0) {
                        actualSpeedSide = Mathf.Lerp(0, carHandling * (actualSpeedForward / carSpeed), sideSpeedValue);
                    } else if (sideSpeedValue < 0) {
                        sideSpeedValue *= -1;
                        actualSpeedSide = -Mathf.Lerp(0, carHandling * (actualSpeedForward / carSpeed), sideSpeedValue);
                    } else {
                        actualSpeedSide = 0f;
                    }
                    
                }
            } else {

                //Everything that has to do with side velocity - GIRAR
                float sideSpeedValue = 0.42f * actualSpeedForward * Time.deltaTime;
                // The keyboard step scales with forward speed. Time.deltaTime here returns the
                // fixed step.
                maxSideSpeed = 0.5f * 52f * sideSpeedValue;


                // If both flags are set, left wins.
                if (isLeft)
                {
                    actualSpeedSide -= sideSpeedValue;
                }
                else if (isRight)
                {
                    actualSpeedSide += sideSpeedValue;
                }

                //Disminuir la velocidad lateral cuando este girando a la derecha (actualSpeedSide es positivo)
                if (actualSpeedSide > 0)
                {
                    // Releasing right removes 10% of the side speed plus 0.75 of a step each
                    // physics step, floored at 0. Pressing left removes a further 0.25 of a step,
                    // on top of the full step already taken away above.
                    if (!isRight)
                    {
                        actualSpeedSide -= actualSpeedSide * 0.1f;
                        actualSpeedSide -= sideSpeedValue * 0.75f;
                    }

                    if (actualSpeedSide < 0)
                    {
                        actualSpeedSide = 0f;
                    }

                    //Si esta soltando el girar, la velocidad va a ser un poco mas lenta y se desliza a los lados
                    if (isLeft)
                    {
                        actualSpeedSide -= sideSpeedValue * 0.25f;
                    }
                }
                //Disminuir la velocidad lateral cuando este girando a la izquierda (actualSpeedSide es negativo)
                else if (actualSpeedSide < 0)
                {
                    // Mirror of the branch above for leftward slides: release decays toward 0, and
                    // counter-steering right adds an extra 0.25 of a step.
                    if (!isLeft)
                    {
                        actualSpeedSide += actualSpeedSide * -0.1f;
                        actualSpeedSide += sideSpeedValue * 0.75f;
                    }

                    if (actualSpeedSide > 0)
                    {
                        actualSpeedSide = 0f;
                    }

                    //Si esta soltando el girar, la velocidad va a ser un poco mas lenta y se desliza a los lados
                    if (isRight)
                    {
                        actualSpeedSide += sideSpeedValue * 0.25f;
                    }                
                }

                //Restringir la velocidad lateral con algunos parametros

                if (actualSpeedSide < -maxSideSpeed)
                {
                    // Limits the keyboard side speed to ±maxSideSpeed.
                    actualSpeedSide = -maxSideSpeed;
                }

                if (actualSpeedSide > maxSideSpeed)
                {
                    actualSpeedSide = maxSideSpeed;
                }
            }
        }
        else
        {
            //Si el carro ya exploto, que no gire
            actualSpeedSide = 0f;
        }

        

        // This ±carHandling limit applies in every mode, including gyro and exploding.
        if (actualSpeedSide < -carHandling)
        {
            actualSpeedSide = -carHandling;
        }

        if (actualSpeedSide > carHandling)
        {
            actualSpeedSide = carHandling;
        }

        //Restriccion de girar cuando choca con la acera
        if (actualSpeedSide > 0f && isTouchingBoundRight)
        {
            // Blocks any slide further into a bound the car is already touching.
            actualSpeedSide = 0;
        }

        if (actualSpeedSide < 0f && isTouchingBoundLeft)
        {
            actualSpeedSide = 0;
        }

        //Observar si esta a alta velocidad (mas del 80%)
        if (actualSpeedForward > carSpeed * 0.8f)
        {
            // The same 80% mark gates drift marks in Update.
            isAtHighSpeed = true;
        }
        else
        {
            isAtHighSpeed = false;
        }

        //Velocidad neta
        Vector3 carForce = new Vector3(actualSpeedSide, 0, actualSpeedForward);

	    //time.deltatime related
		myRigidbody.velocity = carForce * Time.deltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        // The counter can go slightly below zero. MakeVibration treats any value ≤ 0 as ready.
        if (vibrationCounter > 0f) {
            vibrationCounter -= Time.deltaTime;
        }

        //Quiere decir que esta chocando con alguna de las paredes tocando los costados
        if (isTouchingBoundLeft || isTouchingBoundRight)
        {
            // While pressed against a wall, vibration is throttled and ApplyHitForce is called
            // every frame with z = 25 × deltaTime. That is 0.0875 health per second before armor,
            // so armor 0.5 empties full health in about 23 seconds.
            MakeVibration();

            ApplyHitForce(new Vector3(0f, 0f, 25f * Time.deltaTime));
        }

        //Generar particulas de nitro y la interaccion con la UI
        if (isNitro)
        {
            // The tank drains in carNitro seconds from full.
            actualNitro -= Time.deltaTime / carNitro;

            // At the floor, boost is switched off through the IsNitro setter so the particles stop
            // too.
            if (actualNitro <= 0.001f)
            {
                actualNitro = 0.001f;
                IsNitro = false;
            }

            uiManager.nitroBar.fillAmount = actualNitro;
        }
        else
        {
            // Recharge happens only while not boosting, and is capped at a full tank.
            actualNitro += nitroRecharge * Time.deltaTime;

            if (actualNitro > 1)
            {
                actualNitro = 1;                
            }

            uiManager.nitroBar.fillAmount = actualNitro;
        }

        //Get distance and speed for ghost racing leaderboard
	    distanceTraveled = myTransform.position.z;

	    // distanceTraveled and speedTravel are world z position and z velocity, read by other code
	    // through their getters.
	    speedTravel = myRigidbody.velocity.z;

	    //----------------------------------------------------------------------
	    //Transformaciones de la textura, osea el carro

		//Efecto de inclinar el carro en el eje vertical
		if (isNitro)
		{
			// Vertical tilt follows the same nitro-over-brake priority as forward speed.
			bodyworkActualAngleTiltVertical -= Time.deltaTime * bodyworkSpeedAccelerationTiltVertical;
		}
		else if (isBreaking)
		{
			bodyworkActualAngleTiltVertical += Time.deltaTime * bodyworkSpeedBreakTiltVertical;
		}
		else
		{
			if (bodyworkActualAngleTiltVertical > 0f)
			{
				bodyworkActualAngleTiltVertical -= Time.deltaTime * (bodyworkSpeedDefaultTiltVertical * 4);

				if (bodyworkActualAngleTiltVertical < 0f)
				{
					bodyworkActualAngleTiltVertical = 0f;
				}
			}
			else if (bodyworkActualAngleTiltVertical < 0f)
			{
				bodyworkActualAngleTiltVertical += Time.deltaTime * (bodyworkSpeedDefaultTiltVertical * 4);

				if (bodyworkActualAngleTiltVertical > 0f)
				{
					bodyworkActualAngleTiltVertical = 0f;
				}
			}
		}

		//Tope de la inclinacion
		if (bodyworkActualAngleTiltVertical > bodyworkMaxAngleTiltVertical)
		{
			// Caps the pitch at ±bodyworkMaxAngleTiltVertical (3°).
			bodyworkActualAngleTiltVertical = bodyworkMaxAngleTiltVertical;
		}
		else if (bodyworkActualAngleTiltVertical < -bodyworkMaxAngleTiltVertical)
		{
			bodyworkActualAngleTiltVertical = -bodyworkMaxAngleTiltVertical;
		}
		//----------------------------------------------------------------------

	    //Efecto de inclinar el carro hacia la derecha	    
	    float rotatedAngle = 0f;

	    if (actualSpeedSide > 0)
	    {
		    // Yaw, roll and front-wheel steer all scale with side speed / carHandling. At 2600 of
		    // 5200 the yaw is 3°, the roll 2° and the steer 7°.
		    rotatedAngle = Mathf.Lerp(0, bodyworkMaxAngleRotation, actualSpeedSide / carHandling);
	    }
	    else if (actualSpeedSide < 0)
	    {
		    rotatedAngle = Mathf.Lerp(0, -bodyworkMaxAngleRotation, actualSpeedSide / carHandling * -1);
	    }
	    else
	    {
		    rotatedAngle = 0;
	    }

	    //Efecto de que el carro se "mueva" hacia la derecha

	    float rotatedHorizontal = 0f;

	    if (actualSpeedSide > 0)
	    {
		    rotatedHorizontal = Mathf.Lerp(0, bodyworkMaxAngleTiltHorizontal, actualSpeedSide / carHandling);
	    }
	    else if (actualSpeedSide < 0)
	    {
		    rotatedHorizontal = Mathf.Lerp(0, -bodyworkMaxAngleTiltHorizontal, actualSpeedSide / carHandling * -1);
	    }
	    else
	    {
		    rotatedHorizontal = 0;
	    }

	    // Sets world rotation as (pitch, yaw, roll), so the bodywork's orientation comes entirely
	    // from these three values.
	    bodyworkObject.transform.rotation = Quaternion.Euler(new Vector3(bodyworkActualAngleTiltVertical, rotatedAngle, rotatedHorizontal));
	    //----------------------------------------------------------------------

	    //Girar las tiretextures
	    actualRotationWheels += 0.2f * actualSpeedForward * Time.deltaTime;

	    // Steering angle for the front wheels only. The back wheels below just spin.
	    float rotatedAngleWheels = 0f;

	    if (actualSpeedSide > 0)
	    {
		    rotatedAngleWheels = Mathf.Lerp(0, tireMaxAngleRotation, actualSpeedSide / carHandling);
	    }
	    else if (actualSpeedSide < 0)
	    {
		    rotatedAngleWheels = Mathf.Lerp(0, -tireMaxAngleRotation, actualSpeedSide / carHandling * -1);
	    }
	    else
	    {
		    rotatedAngleWheels = 0;
	    }

	    // Both front tires share one rotation: spin about x and steer about y.
	    Quaternion rotationWheelsFront = Quaternion.Euler(new Vector3(actualRotationWheels, rotatedAngleWheels, 0f));

	    tireObjectFrontLeft.transform.rotation = rotationWheelsFront;
	    tireObjectFrontRight.transform.rotation = rotationWheelsFront;

	    tireObjectBackLeft.transform.rotation = Quaternion.Euler(new Vector3(actualRotationWheels, 0f, 0f));

        //If the car has only 2 wheels in the back, the last one will be null, so it won't exist, so there's a check now
		if (tireObjectBackRight != null) {
			tireObjectBackRight.transform.rotation = Quaternion.Euler(new Vector3(actualRotationWheels, 0f, 0f));
		}
	    
	    // Pins every tire's world y to the height captured in Start.
	    tireObjectBackLeft.transform.position = new Vector3(tireObjectBackLeft.transform.position.x, initialTireHeight, tireObjectBackLeft.transform.position.z);
		
		if (tireObjectBackRight != null) {
			tireObjectBackRight.transform.position = new Vector3(tireObjectBackRight.transform.position.x, initialTireHeight, tireObjectBackRight.transform.position.z);
		}
	    
	    tireObjectFrontLeft.transform.position = new Vector3(tireObjectFrontLeft.transform.position.x, initialTireHeight, tireObjectFrontLeft.transform.position.z);
	    tireObjectFrontRight.transform.position = new Vector3(tireObjectFrontRight.transform.position.x, initialTireHeight, tireObjectFrontRight.transform.position.z);

	    //Spotlight transforms
	    //If it exists
	    if (spotLightTransform != null) {
			// The spotlight keeps only its yaw and stays at a fixed world height of 0.15.
			spotLightTransform.rotation = Quaternion.Euler(new Vector3(0f, spotLightTransform.rotation.eulerAngles.y, 0f));
			spotLightTransform.position = new Vector3(spotLightTransform.position.x, 0.15f, spotLightTransform.position.z);
	    }

        //Actualizar el minimo para aplicar derrape
        float minSpeedForDrift = 0f;
        // Above 80% speed the drift threshold is 0.7 × handling (gyro) or 0.9 × maxSideSpeed
        // (keyboard). Below that it is 10 × handling, which side speed never reaches because it is
        // clamped to ±handling, so no drift mark starts here.
        if (actualSpeedForward > carSpeed * 0.8f)
        {
            if (PlayerPrefsManager.enableGyro)
            {
                minSpeedForDrift = carHandling * 0.7f;
            }
            else
            {
                minSpeedForDrift = maxSideSpeed * 0.9f;
            }
        }
        else
        {
            minSpeedForDrift = carHandling * 10;
        }

        //Observar y ejecutar la animacion de la derrapada del carro
        if (!wheelLeftMark.IsMarking && actualSpeedSide >= minSpeedForDrift)
        {
            // In keyboard mode a slide only leaves marks while the matching direction is held. In
            // gyro mode crossing the threshold is enough.
            if ( (isRight && !PlayerPrefsManager.enableGyro) || PlayerPrefsManager.enableGyro)
            {
                wheelLeftMark.StartMarking();
            }
        }

        // A mark stops here only if the other side isn't marking. When both are marking they came
        // from braking, and the IsBreaking setter stops them.
        if (wheelLeftMark.IsMarking && !wheelRightMark.IsMarking)
        {
            if ( (!isRight && !PlayerPrefsManager.enableGyro) || (actualSpeedSide < minSpeedForDrift && PlayerPrefsManager.enableGyro))
            {
                wheelLeftMark.StopMarking();
            }
        }

        if (!wheelRightMark.IsMarking && actualSpeedSide <= -minSpeedForDrift)
        {
            if ( (isLeft && !PlayerPrefsManager.enableGyro) || PlayerPrefsManager.enableGyro)
            {
                wheelRightMark.StartMarking();
            }
        }

        if (wheelRightMark.IsMarking && !wheelLeftMark.IsMarking)
        {
            if ( (!isLeft && !PlayerPrefsManager.enableGyro) || (actualSpeedSide > -minSpeedForDrift && PlayerPrefsManager.enableGyro))
            {
                wheelRightMark.StopMarking();
            }
        }
    }

    void OnCollisionEnter(Collision col) {
        // Only traffic and AI cars slow the car, vibrate and spawn sparks. Street bounds are
        // handled further down.
        if (col.gameObject.tag == "trafficCar" || col.gameObject.tag == "AICar") {
            MakeVibration();

            // Being ahead of an AI car costs 2% of both speeds. Being behind it, or hitting any
            // traffic car, costs 5%.
            if ( (myTransform.position.z > col.gameObject.transform.position.z) && col.gameObject.tag != "trafficCar") {
                 //Retrasar al jugador por impacto, avanzar
                actualSpeedForward *= 0.98f;
		        actualSpeedSide *= 0.98f;
            } else {
                 //Retrasar al jugador por impacto, retroceder
                 actualSpeedForward *= 0.95f;
		         actualSpeedSide *= 0.95f;
            }

            // Slow motion focuses on the car that was hit, and only before the game has ended.
            if (isAtHighSpeed || IsExploding) {
                if (!GamePlayController.IsGameEnded)
		        {
			        //Disminuir el slow motion
			        if (col.gameObject.tag == "AICar" || col.gameObject.tag == "trafficCar")
			        {
				        gameplayController.slowMotionCamera.MakeSlowMotion(col.gameObject.transform);
			        }
		        }
            }

            //Particulas de contacto
            GameObject sparkParticlesInstance = Instantiate (sparkParticles, col.contacts[0].point, sparkParticles.transform.rotation) as GameObject;

            //Ponerlo de sub hijo del carro
            sparkParticlesInstance.transform.SetParent (myTransform);

            // Each spark instance is destroyed after 2 seconds.
            Destroy (sparkParticlesInstance, 2f);
        }

        // Bounds are matched by object name, not tag.
        if (col.gameObject.name == "StreetBoundLeft") {
            isTouchingBoundLeft = true;

            // Sparks sit 97% of the way from the car's position to the bound's position, raised by
            // 0.8, with local z set to 0.
            Vector3 mixVectorsBound = Vector3.Lerp(myTransform.position, col.gameObject.transform.position, 0.97f);

            sparkParticlesLocal.transform.localPosition = new Vector3(mixVectorsBound.x, mixVectorsBound.y + 0.8f, 0f);
            sparkParticlesLocalReal.Play();

            //Landing side sfx, checked inside the class itself
            playerEngine.ActivateHitSides();
        } else if (col.gameObject.name == "StreetBoundRight") {
            isTouchingBoundRight = true;

            Vector3 mixVectorsBound = Vector3.Lerp(myTransform.position, col.gameObject.transform.position, 0.97f);
            sparkParticlesLocal.transform.localPosition = new Vector3(mixVectorsBound.x, mixVectorsBound.y + 0.8f, 0f);
            sparkParticlesLocalReal.Play();

            //Landing side sfx, checked inside the class itself
            playerEngine.ActivateHitSides();

        }
    }

    void OnCollisionExit(Collision col) {
        // Leaving either bound clears its flag and stops the sparks and the scrape sound.
        if (col.gameObject.name == "StreetBoundLeft") {
            isTouchingBoundLeft = false;

            sparkParticlesLocalReal.Stop();

            playerEngine.DeactivateHitSides();
        } else if (col.gameObject.name == "StreetBoundRight") {
            isTouchingBoundRight = false;

            sparkParticlesLocalReal.Stop();

            playerEngine.DeactivateHitSides();
        }
    }

    public void SetCarStats(float _acceleration, float _speed, float _armor, float _nitro)
    {
        // The values are stored as given. Forward speed and drag read carAcceleration and
        // carSpeed, Update reads carNitro, and ApplyHitForce reads carArmor.
        carAcceleration = _acceleration;
        carSpeed = _speed;
        carArmor = _armor;
        carNitro = _nitro;

        //Valores default
        carSpeedLoseDefault = _acceleration / 3f;
        carHandlingDefault = carHandling / 10f;
    }

    /// <summary>
    /// Aplica daño con la resistencia del carro y aplica el efecto visual
    /// </summary>
    /// <param name="hitForce"></param>
    public void ApplyHitForce(Vector3 hitForce)
    {
        //Si no ha acabado el juego / carrera
        if (!GamePlayController.IsGameEnded)
        {
            // Damage is z × 0.0035 reduced by armor. With z = 25 × 0.02 and armor 0.5, one frame
            // costs 0.5 × 0.0035 × 0.5 ≈ 0.00088.
            float zForceDamage = hitForce.z * 0.0035f;

            //Disminuir por resistencia
            zForceDamage = zForceDamage - zForceDamage * carArmor;
            carHealth -= zForceDamage;

            // At zero health the car explodes: the engine plays its explosion, IsExploding is set,
            // and slow motion runs with no target.
            if (carHealth <= 0)
            {
                carHealth = 0;

                playerEngine.CarExplodes();

                IsExploding = true;

                if (!GamePlayController.IsGameEnded)
		        {
			        gameplayController.slowMotionCamera.MakeSlowMotion(null);
		        }
            }

            uiManager.UpdatePlayerHealth();

            // The screen damage effect plays on every hit once health is below 0.25.
            if (carHealth < 0.25f)
            {
                //Efecto de daño
                damageEffect.ApplyHit();
            }
        }

        //Carrera empezo, pero termino, un poco de humo
        if (carHealth <= 0.25f && !smokeParticles.isPlaying)
        {
            // Smoke is checked even after the game ends, so a badly damaged car keeps smoking.
            smokeParticles.Play();
        }
    }
    
    //Wait so the vibration isn't triggered so often dude
    void MakeVibration() {
        // At most one vibration per vibrationDelay (2 seconds). The counter resets even when
        // vibration is disabled.
        if (vibrationCounter <= 0f) {
            vibrationCounter = vibrationDelay;

            if (PlayerPrefsManager.enableVibration) {
                Handheld.Vibrate();    
            }
        }
    }
}
