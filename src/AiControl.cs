using UnityEngine;

//Logic to control a car which is icluded on the grid
public class AiControl : MonoBehaviour
{
    //Spark particles when the car hits the sides
    public GameObject sparkParticles;
    public GameObject sparkParticlesLocal;
    ParticleSystem sparkParticlesLocalReal;

    //Particles to mark the wheel from the wheelmarks script
    public WheelMarksScript wheelLeftMark;
    public WheelMarksScript wheelRightMark;
    //Only for headlight and night mode
    public GameObject spotLight;
    Transform spotLightTransform;

    //Particles for the nitro effect
    ParticleSystem nitroLeftParticles;
    ParticleSystem nitroRightParticles;

    //Control of flares in the night
    //We initialize the actual flare with a value
    //flareOff is the flare when the backlight are turned off
    //flareOn is the flare when the backlight are turned on
    public LensFlare[] flaresFront = new LensFlare[4];
    public LensFlare flareLeftBrake;
    public LensFlare flareRightBrake;
    float actualFlare;
    float flareOff = 0.35f;
    float flareOn = 0.45f;

    //Colliders from AIControl script
    public GameObject[] collidersFront = new GameObject[3];

    //Some default stats
    private float statsAccelerationMin = 22.0f;
    private float statsAccelerationMax = 44.0f;
    private float statsSpeedMin = 11000f;
    private float statsSpeedMax = 28000f;
    private float statsHandlingMin = 2500f;
    private float statsHandlingMax = 5300f;
    private float statsNitroMin = 2f;
    private float statsNitroMax = 5f;

    public float StatsAccelerationMin { get { return statsAccelerationMin; } }
    public float StatsAccelerationMax { get { return statsAccelerationMax; } }
    public float StatsSpeedMin { get { return statsSpeedMin; } }
    public float StatsSpeedMax { get { return statsSpeedMax; } }
    public float StatsHandlingMin { get { return statsHandlingMin; } }
    public float StatsHandlingMax { get { return statsHandlingMax; } }
    public float StatsNitroMin { get { return statsNitroMin; } }
    public float StatsNitroMax { get { return statsNitroMax; } }

    //Variables of speed, nitro and tilt of the body when accelerating, break or turning
    float carSpeedDefault;
    float carSpeedLoseDefault;
    float carHandlingDefault;
    float carAcceleration;
    float carSpeed;
    float carHandling;
    float carNitro;
    float nitroRecharge = 0.05f;
    float nitroSpeedMultiplier = 2.5f;
    float nitroSpeedMaxMultiplier = 1.05f;
    public float actualNitro = 1.0f;
    float tireMaxAngleRotation = 14.0f;
    float bodyworkMaxAngleRotation = 6.0f;
    float bodyworkMaxAngleTiltHorizontal = 4.0f;
    float bodyworkMaxAngleTiltVertical = 3.0f;
    float bodyworkSpeedAccelerationTiltVertical = 4.0f;
    float bodyworkSpeedBreakTiltVertical = 16.0f;
    float bodyworkSpeedDefaultTiltVertical = 2.0f;
    float bodyworkActualAngleTiltVertical = 0.0f;

    //Object to tilt
    GameObject bodyworkObject;
    //Wheels to rotate
    GameObject tireObjectFrontLeft;
    GameObject tireObjectFrontRight;
    GameObject tireObjectBackLeft;
    GameObject tireObjectBackRight;
    //Initial height of the wheels
    float initialTireHeight;

    //Number of speed to be set in transform for displacement
    float actualSpeedForward;
    float actualSpeedSide;
    //Number of angle to be set in transform the wheels rotation
    float actualRotationWheels;

    //Logic varialbes to control player movement and breaking state
    public bool isBreaking = false;
    public bool isNitro = false;
    public bool isLeft = false;
    public bool isRight = false;
    bool isTouchingBoundLeft = false;
    bool isTouchingBoundRight = false;

    //To make the cars break on the grid and then move slow at a constant speed
    bool isActivated = false;

    //Distance that the car has traveled to move standings
    float distanceTraveled;

    //Speed moving forward not regarding the nitro
    float speedTravel;

    //Components of the object
    Rigidbody myRigidBody;
    Transform myTransform;
    AudioSource myAudioSource;
    public AudioClip[] sfxCrash = new AudioClip[2];

    //Others scripts needed
    AiController aiController;
    UIManager uiManager;
    GamePlayController gameplayController;
    SceneTransitionOptions sceneTransitionOptions;
    PlayerEngine playerEngine;

    //Properties to get the speed, is touching bound, breaking, trurbo, are  turning left/right
    public float CarSpeed { get { return carSpeed; } }
    public float ActualNitro { get { return actualNitro; } set { actualNitro = value; } }
    public float ActualSpeedForward { get { return actualSpeedForward; } }
    public bool IsTouchingBoundLeft { get { return isTouchingBoundLeft; } set { isTouchingBoundLeft = value; } }
    public bool IsTouchingBoundRight { get { return isTouchingBoundRight; } set { isTouchingBoundRight = value; } }
    public float DistanceTraveled { get { return distanceTraveled; } }
    public float SpeedTravel { get { return speedTravel; } }
    public bool IsBreaking
    {
        get { return isBreaking; }
        set
        {
            //If it was not previously breaking and now it is
            //Start marking the wheels by default
            if (!isBreaking && value)
            {
                // Marking is started before IsMarking is checked. The brake sound therefore
                // depends on whether the marks actually started on this call.
                wheelLeftMark.StartMarking();
                wheelRightMark.StartMarking();

                //If we did break check if the wheels were actually marking to use the sfx
                if (wheelLeftMark.IsMarking || wheelRightMark.IsMarking)
                {
                    playerEngine.ActivateBrakes();
                }
            }
            else if (isBreaking && !value)
            {
                //At the end of the breaking also end marking
                wheelLeftMark.StopMarking();
                wheelRightMark.StopMarking();
            }
            //Set the state of breaking
            isBreaking = value;

            //Set the lights bright
            if (isBreaking)
            {
                actualFlare = flareOn;
            }
            else
            {
                actualFlare = flareOff;
            }
        }
    }
    public bool IsNitro
    {
        get { return isNitro; }
        set
        {
            //If turbo is activated do some logic like turn on the sfx and particles
            if (value && actualNitro > 0.001f)
            {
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
    public bool IsRight
    {
        get
        {
            return isRight;
        }
        set
        {
            isRight = value;
        }
    }
    public bool IsLeft
    {
        get
        {
            return isLeft;
        }
        set
        {
            isLeft = value;
        }
    }
    public float ActualFlare
    {
        get
        {
            return actualFlare;
        }
    }
    public bool IsActivated { get { return isActivated; } set { isActivated = value; } }

    //Unity awake function, initialize the components
    void Awake()
    {
        myRigidBody = this.gameObject.GetComponent<Rigidbody>();
        myTransform = this.gameObject.GetComponent<Transform>();
        aiController = this.gameObject.GetComponent<AiController>();

        myAudioSource = this.gameObject.GetComponent<AudioSource>();
        myAudioSource.minDistance = 5.0f;

        //Get all the other needed scripts
        GameObject go = GameObject.Find("GameController");
        uiManager = go.GetComponent<UIManager>();
        gameplayController = go.GetComponent<GamePlayController>();
        sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
        playerEngine = myTransform.FindChild("EngineSfx").GetComponent<PlayerEngine>();

        //Mesh objects
        //Get the bodywork and wheels to make the animations
        bodyworkObject = this.gameObject.transform.Find("Bodywork").gameObject;
        tireObjectFrontLeft = bodyworkObject.transform.Find("TireFrontLeft").gameObject;
        tireObjectFrontRight = bodyworkObject.transform.Find("TireFrontRight").gameObject;
        tireObjectBackLeft = bodyworkObject.transform.Find("TireBackLeft").gameObject;
        
        //Need to do this because some cars doesnt have this wheel, some custom models are tris already
        if (bodyworkObject.transform.Find("TireBackRight") != null)
        {
            tireObjectBackRight = bodyworkObject.transform.Find("TireBackRight").gameObject;
        }
        //Get the nitro particles and the night mode headlight rotation to rotate and keep it lookin foward
        sparkParticlesLocalReal = sparkParticlesLocal.GetComponent<ParticleSystem>();
        nitroLeftParticles = bodyworkObject.transform.Find("TurboLeft").GetComponent<ParticleSystem>();
        nitroRightParticles = bodyworkObject.transform.Find("TurboRight").GetComponent<ParticleSystem>();

        isActivated = true;

        // Example brightness values: a car with 2 flares gets 0.45 by day, about 0.47 when cloudy
        // and 0.54 at night. A car with 4 flares is halved first, so at night it gets 0.27.
        float aiFlareMultiplier = 0.45f;

        //Halve the lightness of the flares if it is 4 flares (player car) because is only 1 aiControl script
        if (flaresFront.Length == 4)
        {
            aiFlareMultiplier *= 0.5f;
        }
        //Destroy the local light of the headlights if it is day time (only use the flare for better performance)
        //Else keep it and put more brightness in the flare
        if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day)
        {
            // By day the spotlight is destroyed and spotLightTransform stays null. Update then
            // skips the headlight correction.
            Destroy(spotLight);
        }
        else
        {
            spotLightTransform = spotLight.GetComponent<Transform>();
            if (sceneTransitionOptions.levelDayTime == LevelDayTime.Cloudy)
            {
                aiFlareMultiplier = aiFlareMultiplier * 1.05f;
            }
            else
            {
                aiFlareMultiplier = aiFlareMultiplier * 1.2f;
            }
        }


        //Che the flares for the front lights and set them to 0 (off) in the brake lights
        for (int i = 0; i < flaresFront.Length; i++)
        {
            flaresFront[i].brightness = aiFlareMultiplier;
        }

        actualNitro = 1.0f;

        flareLeftBrake.brightness = 0.0f;
        flareRightBrake.brightness = 0.0f;

    }

    //Start the rotation of the height of the wheels and the speeds
    // Use this for initialization
    void Start()
    {
        // The back left tyre's starting height is the reference height for all four wheels, and it
        // is reapplied every frame.
        initialTireHeight = tireObjectBackLeft.transform.position.y;

        // Initialize actual speed of the car to the default speed of the player
        actualSpeedForward = carSpeedDefault * 3.0f;
        actualSpeedSide = 0.0f;
        actualRotationWheels = 0.0f;

        // The brake lights stay dark until the intro transition ends: 4 s in time trial and
        // leaderboard modes, 5 s otherwise.
        if (sceneTransitionOptions.levelMode == LevelMode.TimeTrial || sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
        {
            Invoke("EnableBacklights", 4.0f);
        }
        else
        {
            Invoke("EnableBacklights", 5.0f);
        }
    }

    //To turn on the brake lights after the trasition is done
    void EnableBacklights()
    {
        flareLeftBrake.brightness = flareOff;
        flareRightBrake.brightness = flareOff;
    }

    //Fixed update to do the physics movement from the player controller calls
    void FixedUpdate()
    {
        //If objects are panning from the intro or we are not in countdow then the speed is the default speed multiplied
        //so it is faster than the player then the variable forwardSpeed is set zero
        //then it will be resetted when the properties of the control are setted
        if (gameplayController.initialPanCamera.IsPanning || uiManager.IsCountdown)
        {
            actualSpeedForward = carSpeedDefault * 3.0f;

            //If the player is detected that is not panning and we are in countdown the break lights are off
            if (!gameplayController.initialPanCamera.IsPanning && uiManager.IsCountdown)
            {
                actualFlare = flareOff;
            }
        }


        //Start checking the logic to change the position depending if it is nitro, breaking or touching the bounds
        //If nitro then multiply the autualSpeed from the speed and accelleration and nitro
        if (isNitro)
        {
            //Check if it is over the max speed
            if (actualSpeedForward < carSpeed * nitroSpeedMaxMultiplier)
            {
                actualSpeedForward += carAcceleration * nitroSpeedMultiplier;
            }
        }
        else
        {
            //What to do if the player is braking
            if (isBreaking)
            {
                // Braking never pushes the speed below the default. Below that speed the recovery
                // step below brings it back up.
                if (actualSpeedForward > carSpeedDefault)
                {
                    //A fast stop!
                    actualSpeedForward -= carAcceleration * 3.0f;
                }
            }
            else
            {
                //If not breaking accelerate
                if (actualSpeedForward < carSpeed)
                {
                    actualSpeedForward += carAcceleration;
                }
            }

            //If the actual speed is lower than the default speed then make it go to that speed
            if (actualSpeedForward < carSpeedDefault)
            {
                actualSpeedForward += carSpeedLoseDefault;
            }
        }

        //Speed to lose lerped between 0 and the acceleration, depending on the percentage of the actual speed and its maximum
        float speedToLose = Mathf.Lerp(0.0f, carAcceleration, actualSpeedForward / carSpeed);
        actualSpeedForward -= speedToLose;

        if (isTouchingBoundLeft || isTouchingBoundRight)
        {
            // Touching a bound multiplies the drag to 2.5 times its normal amount for that step.
            actualSpeedForward -= (speedToLose * 1.5f);
        }

        if (!isBreaking)
        {
            // Sliding on the outer wheel while not braking costs a further 60% of the drag.
            if ((wheelLeftMark.IsMarking && isRight) || (wheelRightMark.IsMarking && isLeft))
            {
                actualSpeedForward -= (speedToLose * 0.6f);
            }
        }

        if (this.isLeft)
        {

            // With carSpeed at zero the fraction divides by zero, so SetCarStats must run before
            // the first physics step.
            actualSpeedSide -= Mathf.Lerp(carHandlingDefault / 2.0f, carHandlingDefault, actualSpeedForward / carSpeed);
            //Check it is not upper the max handling because you can press the arrows at the same time after a touch in the sides
            if (actualSpeedSide < -carHandling)
            {
                actualSpeedSide = -carHandling;
            }
        }
        else if (this.isRight)
        {
            actualSpeedSide += Mathf.Lerp(carHandlingDefault / 2.0f, carHandlingDefault, actualSpeedForward / carSpeed);
            //Check it is not upper the max handling because you can press the arrows at the same time after a touch in the sides
            if (actualSpeedSide > carHandling)
            {
                actualSpeedSide = carHandling;
            }
        }

        //Turn the car smoothly to the opposite if changing the direction from one to another
        if (actualSpeedSide > 0.0f)
        {
            actualSpeedSide -= (carHandlingDefault * 0.5f);
            if (actualSpeedSide < 0.0f)
            {
                actualSpeedSide = 0.0f;
            }
        }
        else if (actualSpeedSide < 0.0f)
        {
            actualSpeedSide += (carHandlingDefault * 0.5f);
            if (actualSpeedSide > 0.0f)
            {
                actualSpeedSide = 0.0f;
            }
        }


        //Cancel the horizontal movement when if the player is touching to the sides
        if (actualSpeedSide > 0.0f && isTouchingBoundRight)
        {
            actualSpeedSide = 0.0f;
        }
        if (actualSpeedSide < 0.0f && isTouchingBoundLeft)
        {
            actualSpeedSide = 0.0f;
        }


        //Set the velocity in the car rigidbody
        Vector3 vectorToMove = new Vector3(actualSpeedSide, 0.0f, actualSpeedForward);
        // The velocity is overwritten every physics step, so the physics engine's own collision
        // response never carries over. Collisions slow the car only by scaling actualSpeedForward
        // and actualSpeedSide. Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so
        // the stored speeds are large per-second figures scaled down here.
        myRigidBody.velocity = vectorToMove * aiController.SpeedMultiplierActual * Time.deltaTime;
    }

    //Update to do the animations (rotations and translations)
    void Update()
    {
        //Start check if the nitro has to decrease or recharge after the decrement
        if (isNitro)
        {
            // carNitro is the number of seconds a full tank lasts. Example: carNitro 4 drains 1.0
            // in 4 s. Recharging at 0.05 per second refills an empty tank in about 20 s. A
            // carNitro of zero would divide by zero.
            actualNitro -= Time.deltaTime / carNitro;
            //Here is the trick to define the maximum nitro, put the value clamped for the maximum at all time, and turn off the nitro
            //when it reaches below the "zero", and not the other way.
            if (actualNitro <= 0.001f)
            {
                actualNitro = 0.001f;
                // This goes through the property, not the field, so the nitro particles are
                // stopped as well.
                IsNitro = false;
            }
        }
        else
        {
            actualNitro += nitroRecharge * Time.deltaTime;
            if (actualNitro > 1.0f)
            {
                actualNitro = 1.0f;
            }
        }

        //Also set the distance traveled by this car
        distanceTraveled = gameObject.transform.position.z;
        //Set speed travel velocity
        speedTravel = myRigidBody.velocity.z;

        //Check the status of this car with the AiController to get the states of the markers
        aiController.CheckStatus(this);

        //After setting the speed must do the animation of the wheels tilt, rotation and translation
        //use isActivated to check if the rotations and the inclinations shouldn't happen at the moment,
        //for example at the begginning when the cars are breaking when preparing to race, the player
        //is passing in panorama view so dont do any of the calculation for animating wheels and tilting bodywork
        if (isActivated)
        {
            //Tilt the bodywork for accelerating, slow break, stop, etc...
            //Nitro is the fastest tilt, breaking goes in second place and then the slow down, the last is stop and remove the tilt
            if (isNitro)
            {
                bodyworkActualAngleTiltVertical -= Time.deltaTime * bodyworkSpeedAccelerationTiltVertical;
            }
            else if (isBreaking)
            {
                bodyworkActualAngleTiltVertical += Time.deltaTime * bodyworkSpeedBreakTiltVertical;
            }
            else
            {
                //Depending on the value tilt to one side or to other side slowly
                if (bodyworkActualAngleTiltVertical > 0.0f)
                {
                    // The body returns to level at 8 degrees per second, faster than nitro pitches
                    // it at 4. Braking pitches it at 16, and all of these are clamped to plus or
                    // minus 3 degrees.
                    bodyworkActualAngleTiltVertical -= Time.deltaTime * bodyworkSpeedDefaultTiltVertical * 4.0f;
                    if (bodyworkActualAngleTiltVertical < 0.0f)
                    {
                        bodyworkActualAngleTiltVertical = 0.0f;
                    }
                }
                else if (bodyworkActualAngleTiltVertical < 0.0f)
                {
                    bodyworkActualAngleTiltVertical += Time.deltaTime * bodyworkSpeedDefaultTiltVertical * 4.0f;
                    if (bodyworkActualAngleTiltVertical > 0.0f)
                    {
                        bodyworkActualAngleTiltVertical = 0.0f;
                    }
                }
            }

            //If the tilt goes out of the max amount of angle set it to that amount
            if (bodyworkActualAngleTiltVertical > bodyworkMaxAngleTiltVertical)
            {
                bodyworkActualAngleTiltVertical = bodyworkMaxAngleTiltVertical;
            }
            else if (bodyworkActualAngleTiltVertical < -bodyworkMaxAngleTiltVertical)
            {
                bodyworkActualAngleTiltVertical = -bodyworkMaxAngleTiltVertical;
            }

            //Calculate the angle to set the body tilt
            float actualAngleStrafe = 0.0f;
            if (actualSpeedSide > 0.0f)
            {
                actualAngleStrafe = Mathf.Lerp(0.0f, bodyworkMaxAngleRotation, actualSpeedSide / carHandling);
            }
            else if (actualSpeedSide < 0.0f)
            {
                actualAngleStrafe = Mathf.Lerp(0.0f, -bodyworkMaxAngleRotation, (actualSpeedSide / carHandling) * -1);
            }
            else
            {
                actualAngleStrafe = 0.0f;
            }


            //Calculate the angle to set the actual rotation of the wheels that are turning based on the handling and the actual speed forward
            float actualAngleRotationWheels = 0.0f;
            if (actualSpeedSide > 0.0f)
            {
                actualAngleRotationWheels = Mathf.Lerp(0.0f, tireMaxAngleRotation, actualSpeedSide / carHandling);
            }
            else if (actualSpeedSide < 0.0f)
            {
                actualAngleRotationWheels = Mathf.Lerp(0.0f, -tireMaxAngleRotation, (actualSpeedSide / carHandling) * -1);
            }
            else
            {
                actualAngleRotationWheels = 0.0f;
            }

            //Calculate the angle of tilt of the body horizontally when turning
            float actualAngleTiltHorizontal = 0.0f;
            if (actualSpeedSide > 0.0f)
            {
                actualAngleTiltHorizontal = Mathf.Lerp(0.0f, bodyworkMaxAngleTiltHorizontal, actualSpeedSide / carHandling);
            }
            else if (actualSpeedSide < 0.0f)
            {
                actualAngleTiltHorizontal = Mathf.Lerp(0.0f, -bodyworkMaxAngleTiltHorizontal, (actualSpeedSide / carHandling) * -1);
            }
            else
            {
                actualAngleTiltHorizontal = 0.0f;
            }


            //Calculate the rotation
            //Do not set the access to Z as in the example, because here now doing the tilt horizontally when turning affects the 
            //rotations of the wheels instead of the body
            bodyworkObject.transform.rotation = Quaternion.Euler(new Vector3(bodyworkActualAngleTiltVertical, actualAngleStrafe, actualAngleTiltHorizontal));

            //Rotate the wheels vertically
            actualRotationWheels += 0.2f * actualSpeedForward * Time.deltaTime;

            //Rotate the wheels horizontally
            Quaternion actualRotateFrontWheel = Quaternion.Euler(new Vector3(actualRotationWheels, actualAngleRotationWheels, 0.0f));
            tireObjectFrontLeft.transform.rotation = actualRotateFrontWheel;
            tireObjectFrontRight.transform.rotation = actualRotateFrontWheel;

            //Rotate the back wheels vertically, horizontal movement is setted to normal
            tireObjectBackLeft.transform.rotation = Quaternion.Euler(new Vector3(actualRotationWheels, 0.0f, 0.0f));

            //Need to do this because some cars doesnt have this wheel, some custom models are tris already
            if (tireObjectBackRight != null)
            {
                tireObjectBackRight.transform.rotation = Quaternion.Euler(new Vector3(actualRotationWheels, 0.0f, 0.0f));
            }

            //Fix height of the wheels, because for rotation default pivot must be 0.0f in 3ds max
            //Then before that I was not resetting it in the wheels positions, so the reset the wheels pivot I need to fix it to the initial position
            tireObjectBackLeft.transform.position = new Vector3(tireObjectBackLeft.transform.position.x, initialTireHeight, tireObjectBackLeft.transform.position.z);

            //Need to do this because some cars doesnt have this wheel, some custom models are tris already
            if (tireObjectBackRight != null)
            {
                tireObjectBackRight.transform.position = new Vector3(tireObjectBackRight.transform.position.x, initialTireHeight, tireObjectBackRight.transform.position.z);
            }


            tireObjectFrontLeft.transform.position = new Vector3(tireObjectFrontLeft.transform.position.x, initialTireHeight, tireObjectFrontLeft.transform.position.z);

            tireObjectFrontRight.transform.position = new Vector3(tireObjectFrontRight.transform.position.x, initialTireHeight, tireObjectFrontRight.transform.position.z);

            //If spotlight is not null reset the rotation to only rotate the Y axis and remove the tilt of the car
            if (spotLightTransform != null)
            {
                // Only yaw is kept so the headlight beam does not follow the body tilt. The world
                // height is fixed at 0.15 for the same reason.
                spotLightTransform.rotation = Quaternion.Euler(new Vector3(0.0f, spotLightTransform.rotation.eulerAngles.y, 0.0f));
                //Reset some height in the spotlight cause it is attached to the bodywork object, that to make the turn move it under a little bit then
                //we have to fix this height when spotlight is not null 
                spotLightTransform.position = new Vector3(spotLightTransform.position.x, 0.15f, spotLightTransform.position.z);
            }


            //Logic the turn on the wheelsmarks
            //If we are touching left and dont have setted the marks on left
            //or if we are moving right without start the mark on the left we need to activate the mark on the left (sliding from left to right)
            //if our actual speed side is between 80% of the handling
            if (wheelLeftMark.IsMarking == false && isRight == true)
            {
                if (actualSpeedSide >= carHandling * 0.8f)
                {
                    wheelLeftMark.StartMarking();
                }
            }
            //If we passed the start mark the wheel mark stays alive for a while then remains an issue
            //the logic is forward-side-side-forward and every time there is a forward we set the side to stop and therefore dfalse
            //so this causes trails leaving the wheel place and then is not a bug, i hope you understand
            //may be weird but, it is more like a bug to pass from one side to another removing the mark without doing the logic on the other side
            //the bug again is that it doesn't finish the side of the turn that it starts, to go to the other side, so the only way to correct
            //this is that every time you go to the other side and was marking you just have to stop the other one
            else if (wheelLeftMark.IsMarking == true && wheelRightMark.IsMarking == false && isRight == false)
            {
                wheelLeftMark.StopMarking();
            }

            //Check also for the mark of the right
            if (wheelRightMark.IsMarking == false && isLeft == true)
            {
                //With this logic the actual side make it smooth randomly but is nice
                //i think this logic is the missing stuff, it does only when the mark is more than 80% of the max handling
                //so you could feel better the movement while turning the car, it doesnt mark constantly
                if (actualSpeedSide <= -carHandling * 0.8f)
                {
                    wheelRightMark.StartMarking();
                }
            }
            else if (wheelRightMark.IsMarking == true && wheelLeftMark.IsMarking == false && isLeft == false)
            {
                wheelRightMark.StopMarking();
            }

        }

    }

    //If touching sides then put the position in a place we need
    //In this case we are moving that position a little bit the car
    void OnCollisionEnter(Collision col)
    {
        //So this will happen who is colliding with the tag to then lower the other one (player car)
        //check if the object position is higher than the route percentage, if it has to lower the car depends where it is depending it has
        //to lower or not to lose the joust
        if (col.gameObject.tag == "trafficCar" || col.gameObject.tag == "Player" || col.gameObject.tag == "AICar")
        {
            // The car behind, or any car hitting traffic, loses 5% of its speed. The car in front
            // loses only 2%. A pair of cars that keep colliding therefore slowly pull apart
            // instead of pushing each other along.
            if (myTransform.position.z <= col.gameObject.transform.position.z || col.gameObject.tag == "trafficCar")
            {
                //For the cars behind the car in the way lower a little bit the actual speed so it loses and can't
                //collide also the car in front
                actualSpeedForward = actualSpeedForward * 0.95f;
                actualSpeedSide = actualSpeedSide * 0.95f;
            }
            else {
                //Also lower the speed for the car in front because to not have the bug i was facing, the only way
                //is to make the car a little bit slower
                actualSpeedForward = actualSpeedForward * 0.98f;
                actualSpeedSide = actualSpeedSide * 0.98f;
            }
        }

        //Check if the car is colliding with another car to then play the accident sfx, if it has the sfx plused enabled
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("AICar"))
        {
            if (PlayerPrefsManager.enableSFX)
            {
                // sfxCrash must hold at least one clip. With an empty array the random index is 0
                // and the lookup throws.
                myAudioSource.PlayOneShot(sfxCrash[Random.Range(0, sfxCrash.Length)], PlayerPrefsManager.sfxCrashVolume);
            }
        }

        if (col.gameObject.name == "StreetBoundLeft")
        {
            isTouchingBoundLeft = true;
            // This point lies 97% of the way toward the bound's pivot, so the sparks appear near
            // the wall. z is fixed at 0 so they stay level with the car.
            Vector3 vectorMiddleCollider = Vector3.Lerp(gameObject.transform.position, col.gameObject.transform.position, 0.97f);

            sparkParticlesLocal.transform.localPosition = new Vector3(vectorMiddleCollider.x, vectorMiddleCollider.y + 0.8f, 0.0f);
            sparkParticlesLocalReal.Play();
            playerEngine.ActivateHitSides();

        }
        else if (col.gameObject.name == "StreetBoundRight")
        {
            isTouchingBoundRight = true;
            Vector3 vectorMiddleCollider = Vector3.Lerp(gameObject.transform.position, col.gameObject.transform.position, 0.97f);

            sparkParticlesLocal.transform.localPosition = new Vector3(vectorMiddleCollider.x, vectorMiddleCollider.y  + 0.8f, 0.0f);
            sparkParticlesLocalReal.Play();
            playerEngine.ActivateHitSides();

        }
    }
    //Exit of the tigger to not move away if it is not colliding
    void OnCollisionExit(Collision col)
    {
        // The bound flags are cleared only here. Changes to a bound's name must match in both
        // collision methods.
        if (col.gameObject.name == "StreetBoundLeft")
        {
            isTouchingBoundLeft = false;
            sparkParticlesLocalReal.Stop();
            playerEngine.DeactivateHitSides();
        }
        else if (col.gameObject.name == "StreetBoundRight")
        {
            isTouchingBoundRight = false;
            sparkParticlesLocalReal.Stop();
            playerEngine.DeactivateHitSides();
        }
    }

    //Set the car stats from the traffic control script or from the garage one
    public void SetCarStats(float _acceleration, float _speed, float _handling, float _nitro)
    {
        carAcceleration = _acceleration;
        carSpeed = _speed;
        carHandling = _handling;
        carNitro = _nitro;

        //Also calculate some defaults to make the car go back to default speed and also set the default handling
        carSpeedDefault = 1000f;
        carSpeedLoseDefault = _acceleration / 3;
        carHandlingDefault = _handling / 15;
    }
}
