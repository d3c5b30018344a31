/*
 * Steers a computer-controlled car by casting rays around it and writing steering, braking and
 * nitro flags onto the AiControl passed in. CheckStatus is the entry point. It measures the z gap
 * to the player. When that gap exceeds the activation distance, it switches the AI off and picks a
 * catch-up speed multiplier; otherwise it runs CheckDesition. CheckDesition clears the sensor
 * flags and refills them in a fixed order (forward, borders, near sides, then far sides only when
 * something is ahead), because each later probe reads flags set by the earlier ones. It then maps
 * the flags to a left, right or straight choice, decides braking and may fire nitro.
 */
using UnityEngine;
using UnityEngine.UI;

public class AiController : MonoBehaviour
{
    /// <summary>
    /// Seconds left before this car may use nitro. It is set in Awake and counted down in
    /// CheckDesition.
    /// </summary>
    public float randomNitroWait;
    /// <summary>
    /// Minimum nitro amount the car must hold before nitro is triggered, drawn once in Awake
    /// between 0.1 and 0.2.
    /// </summary>
    public float randomNitroDifference;

    /// <summary>
    /// Set by CheckStatus to 1 while within activation range, and otherwise to the ahead or behind
    /// multiplier. It is read through SpeedMultiplierActual.
    /// </summary>
    private float speedMultiplierActual = 1.0f;
    private float speedMultiplierAhead; // multiplies the cpu speed when ahead of the player
    private float speedMultiplierBehind; // multiplies the cpu speed when behind the player
    /// <summary>
    /// Absolute gap along world z beyond which CheckStatus deactivates the AiControl.
    /// </summary>
    private float distanceToActivate = 1500.0f; // if the cpu is too much distant from the player so deactivate it
    private float timeToCheckForward = 0.02f; //time to check the forward ray
    private float distanceForwardObstacle = 180.0f; //distance that forward ai see obstacles
    private float distanceSideObstacle = 10.0f; //distance that side ai see obstacles
    private float distanceSideFarObstacle = 80.0f; //distance that side ai see obstacles that are far
    private float distanceSideBorder = 7.0f; //distance that side ai see borders
    /// <summary>
    /// Sideways x offset of the forward probe that CheckForward picked in the current call; it is
    /// recomputed every call.
    /// </summary>
    private float distanceFromMiddleToObstacleForward;

    /// <summary>
    /// Braking threshold factor: the car brakes when the forward obstacle is closer than
    /// SpeedTravel times this value, so a speed of 200 gives 80 units.
    /// </summary>
    private float magicNumberSpeedDistance = 0.4f;
    
    public bool isRightBorder; //flag if is close to the right border
    public bool isLeftBorder; //flag if is close to the left border
    public bool isRightObstacle; //flag if is close to a right obstacle
    public bool isLeftObstacle; //flag if is close to a left obstacle
    public bool isRightFarObstacle; //flag if is close to a right obstacle that isn't close
    public bool isLeftFarObstacle; //flag if is close to a left obstacle that isn't close
    public bool isForwardObstacle; //flag if is an obstacle onward
    /// <summary>
    /// Only meaningful while isForwardObstacle is true; it keeps its previous value when nothing is
    /// ahead.
    /// </summary>
    public float forwardObstacleDistance; //distance to the obstacle onward

    private Transform myTransform;
    private BoxCollider myCollider;

    private Transform playerTransform;

    private GamePlayController gameplayController;
    private UIManager uiManager;

    private SceneTransitionOptions sceneTransitionOptions;


    /// <summary>
    /// Read-only view; only CheckStatus changes the value.
    /// </summary>
    public float SpeedMultiplierActual
    {
        get { return speedMultiplierActual; }
    }

    public float SpeedMultiplierAhead
    {
        get { return speedMultiplierAhead; }
        set { speedMultiplierAhead = value; }
    }

    public float SpeedMultiplierBehind
    {
        get { return speedMultiplierBehind; }
        set { speedMultiplierBehind = value; }
    }

    // Use this for initialization
    void Awake()
    {
        // Awake needs objects named GameController and GarageToRaceObject and an object tagged
        // Player in the scene; if one is absent, the chained GetComponent call throws.
        GameObject gameController = GameObject.Find("GameController");
        uiManager = gameController.GetComponent<UIManager>();
        gameplayController = gameController.GetComponent<GamePlayController>();

        sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();

        myTransform = gameObject.GetComponent<Transform>();
        myCollider = gameObject.GetComponent<BoxCollider>();
        playerTransform = GameObject.FindWithTag("Player").GetComponent<Transform>();

        // The scene's nitro delay plus 0.1 to 5 seconds, so with a delay of 3 the car waits
        // between 3.1 and 8 seconds of racing time.
        randomNitroWait = sceneTransitionOptions.CarEnemyNitroDelay + Random.Range(0.1f, 5.0f);
        randomNitroDifference = Random.Range(0.1f, 0.2f);
    }

    /// <summary>
    /// Called with the AiControl that drives this car; results are written back into it rather than
    /// returned.
    /// </summary>
    public void CheckStatus(AiControl _controlCalling)
    {
        // Holds the absolute z gap; it stays 0 when both cars share the same z, which keeps the
        // car active.
        float distanceToPlayer = 0;
        if (myTransform.position.z > playerTransform.position.z)
        {
            distanceToPlayer = myTransform.position.z - playerTransform.position.z; //cpu on top of the player
        }
        else if (myTransform.position.z < playerTransform.position.z)
        {
            distanceToPlayer = playerTransform.position.z - myTransform.position.z; //cpu below the player
        }
        // Example: the AI at z 2000 and the player at 300 gives 1700, which is over 1500, so the
        // car is deactivated and takes SpeedMultiplierAhead. Within 1500 the car is active at
        // multiplier 1.
        if (distanceToPlayer > distanceToActivate)
        {
            if (myTransform.position.z > playerTransform.position.z)
            {
                _controlCalling.IsActivated = false; //cpu on top of the player return to position
                speedMultiplierActual = SpeedMultiplierAhead;
            }
            else if (myTransform.position.z < playerTransform.position.z)
            {
                _controlCalling.IsActivated = false; //cpu below the player come back to them
                speedMultiplierActual = SpeedMultiplierBehind;
            }
        }
        else
        {
            _controlCalling.IsActivated = true;
            speedMultiplierActual = 1.0f;
        }
        if (_controlCalling.IsActivated)
        {
            CheckDesition(_controlCalling);
        }
        else
        {
            // A deactivated car drops any steering so it does not keep turning while out of range.
            _controlCalling.IsLeft = false;
            _controlCalling.IsRight = false;
        }
    }

    void CheckDesition(AiControl _controlCalling)
    {
        // Braking is recomputed from scratch each call; it is only set back to true further down
        // when the forward obstacle is close enough.
        _controlCalling.IsBreaking = false;

        // All sensor flags are reset so values from the previous call never leak into this
        // decision.
        isRightObstacle = false;
        isLeftObstacle = false;
        isRightBorder = false;
        isLeftBorder = false;
        isRightFarObstacle = false;
        isLeftFarObstacle = false;
        isForwardObstacle = false;
        // Order matters: CheckSides treats a border flag as a side obstacle, and CheckFarSides
        // skips sides already blocked, so borders and near sides must be known before either runs.
        CheckForward(_controlCalling);
        CheckBorders(_controlCalling);
        CheckSides();
        if (isForwardObstacle == true)
        {
            // Far probing only serves to choose a side to dodge to, so it runs only when something
            // blocks the path ahead.
            CheckFarSides();
        }
        // Steering is chosen only when something is ahead or a border is near; otherwise both
        // steering flags are cleared below.
        if ((isForwardObstacle == true) || (isLeftBorder == true) || (isRightBorder == true))
        { //if there is an obstacle onward
            // Codes: 0 means pick randomly, 1 steer left, 2 steer right, 3 set no steering flag.
            int desitionTaken = 0;
            if ((isRightObstacle == true) && (isLeftObstacle == false))
            { //if there is an obstacle on the right and no obstacle on the left, its obvious he should go left
                desitionTaken = 1;
            }
            else if ((isRightObstacle == false) && (isLeftObstacle == true))
            { //if there is an obstacle on the left and no obstacle on the right, its obvious he should go right
                desitionTaken = 2;
            }
            else if ((isRightObstacle == false) && (isLeftObstacle == false))
            { //if there is no obstacle on the left or right
                if ((isLeftFarObstacle == true) && (isRightFarObstacle == false))
                { //if there is a far obstacle on the left and none on the right, its obvious he should go right
                    desitionTaken = 2;
                }
                else if ((isLeftFarObstacle == false) && (isRightFarObstacle == true))
                { //if there is a far obstacle on the right and none on the left, its obvious he should go left
                    desitionTaken = 1;
                }
                else if ((isLeftFarObstacle == true) && (isRightFarObstacle == true))
                { //if there are far obstacles on the left and right, its obvious he should go straight
                    desitionTaken = 3;
                }
                else
                {
                    // With no side information either way, the current steering direction is kept,
                    // so the car does not flip between sides from one call to the next.
                    if (_controlCalling.IsLeft == true)
                    { //keep going to the left
                        desitionTaken = 1;
                    }
                    else if (_controlCalling.IsRight == true)
                    { //keep going to the right
                        desitionTaken = 2;
                    }
                    else if (isForwardObstacle == true)
                    { //picks a random side
                        desitionTaken = 0;
                    }
                    else
                    {
                        // Reached when only a border triggered the check and nothing is ahead, so
                        // both steering flags are cleared.
                        desitionTaken = 3;
                    }
                }
            }
            else if ((isRightObstacle == true) && (isLeftObstacle == true))
            { //if there are obstacles on the left and right, its obvious he should stop
                // Both steering flags are cleared here; braking is decided separately below from
                // the forward distance alone.
                desitionTaken = 3;
            }

            if (desitionTaken == 0)
            { //leave randomly without control
                // Unity's integer Random.Range excludes the upper bound, so this yields 1 or 2:
                // left or right with equal chance.
                desitionTaken = Random.Range(1, 3);
            }
            switch (desitionTaken)
            {
                case 1:
                    _controlCalling.IsLeft = true;
                    _controlCalling.IsRight = false;
                    break;
                case 2:
                    _controlCalling.IsRight = true;
                    _controlCalling.IsLeft = false;
                    break;
                case 3:
                    _controlCalling.IsRight = false;
                    _controlCalling.IsLeft = false;
                    break;
                default:
                    print("THIS SHOULD NOT HAPPEN - AiController.cs - CheckDesition()");
                    break;
            }

            // Example: at SpeedTravel 150 the threshold is 60, so an obstacle 50 units ahead sets
            // braking while one at 70 does not.
            if ((isForwardObstacle == true) && (forwardObstacleDistance < (_controlCalling.SpeedTravel * magicNumberSpeedDistance)))
            {
                _controlCalling.IsBreaking = true;
            }

        }
        else
        {
            _controlCalling.IsLeft = false;
            _controlCalling.IsRight = false;
        }

        // Nitro logic is suspended during the opening camera pan, the countdown and the tutorial,
        // so the wait only counts down while racing.
        if (gameplayController.initialPanCamera.IsPanning == false && uiManager.IsCountdown == false && TutorialManager.IsTutorial == false)
        {
            // Random Nitro
            if (randomNitroWait > 0.0f)
            {
                // Counts down by frame time without clamping, so it may end slightly below zero,
                // which the check below accepts.
                randomNitroWait -= Time.deltaTime;
            }

            // Nitro fires only on a clear straight run: nothing ahead, no border, no braking, no
            // steering, enough nitro stored and the wait expired. IsNitro is not set back to false
            // here.
            if (isForwardObstacle == false && isLeftBorder == false && isRightBorder == false &&
                    _controlCalling.IsBreaking == false && _controlCalling.IsLeft == false && _controlCalling.IsRight == false &&
                _controlCalling.ActualNitro > randomNitroDifference && randomNitroWait <= 0.0f)
            {
                _controlCalling.IsNitro = true;
            }
        }

    }

    /// <summary>
    /// Sets the border flags from AiControl's contact flags first, then casts sideways rays only
    /// for sides not already flagged.
    /// </summary>
    void CheckBorders(AiControl _controlCalling)
    {
        if (_controlCalling.IsTouchingBoundLeft == true)
        {
            isLeftBorder = true;
        }
        if (_controlCalling.IsTouchingBoundRight == true)
        {
            isRightBorder = true;
        }
        // Rays start 2 units above the car's pivot along world y, as in the other probes of this
        // class.
        Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
        RaycastHit hit;
        if (isRightBorder == false)
        {
            if (Physics.Raycast(rayPosition, transform.right, out hit, distanceSideBorder))
            {
                // A hit counts only when the collider's object is one of the two street bound
                // objects; anything else within 7 units is ignored here.
                if (hit.collider.gameObject.name == "StreetBoundLeft" || hit.collider.gameObject.name == "StreetBoundRight")
                {
                    isRightBorder = true;
                }

            }
        }
        if (isLeftBorder == false)
        {
            if (Physics.Raycast(rayPosition, -transform.right, out hit, distanceSideBorder))
            {
                if (hit.collider.gameObject.name == "StreetBoundLeft" || hit.collider.gameObject.name == "StreetBoundRight")
                {
                    isLeftBorder = true;
                }

            }
        }
    }

    /// <summary>
    /// Checks each side with three 10-unit rays: straight out, angled forward and angled backward,
    /// so cars alongside, slightly ahead or slightly behind all block that side.
    /// </summary>
    void CheckSides()
    {
        Vector3 rayPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
        RaycastHit hit;
        //Right
        if (isRightBorder == true)
        {
            // A right border blocks the right side outright, so no rays are cast for it.
            isRightObstacle = true;
        }
        else
        {
            if (Physics.Raycast(rayPosition, transform.right, out hit, distanceSideObstacle))
            {
                // Only this straight right ray also counts the street bound objects; the angled
                // rays and all left rays count only objects tagged trafficCar, Player or AICar.
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar" || hit.collider.gameObject.name == "StreetBoundLeft" || hit.collider.gameObject.name == "StreetBoundRight")
                {
                    isRightObstacle = true;
                }

            }
            if (Physics.Raycast(rayPosition, transform.right + transform.forward, out hit, distanceSideObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isRightObstacle = true;
                }

            }

            if (Physics.Raycast(rayPosition, transform.right - transform.forward, out hit, distanceSideObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isRightObstacle = true;
                }

            }
        }

        //Left
        if (isLeftBorder == true)
        {
            isLeftObstacle = true;
        }
        else
        {
            if (Physics.Raycast(rayPosition, -transform.right, out hit, distanceSideObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isLeftObstacle = true;
                }

            }

            if (Physics.Raycast(rayPosition, -transform.right + transform.forward, out hit, distanceSideObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isLeftObstacle = true;
                }

            }

            if (Physics.Raycast(rayPosition, -transform.right - transform.forward, out hit, distanceSideObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isLeftObstacle = true;
                }

            }
        }
    }

    /// <summary>
    /// Casts rays 80 units forward from points beside the car to see whether the neighbouring lane
    /// is occupied further ahead; sides already blocked or bordered are skipped and stay false.
    /// </summary>
    void CheckFarSides()
    {
        Vector3 rayPosition;
        RaycastHit hit;

        //first front rays
        //Right Front
        if ((isRightObstacle == false) && (isRightBorder == false))
        {
            // Offsets use the collider's world-space bounds width along world x, so the first ray
            // starts one car width to the side: 2 units for a car 2 units wide.
            rayPosition = new Vector3(transform.position.x + myCollider.bounds.size.x, transform.position.y + 2.0f, transform.position.z);
            if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceSideFarObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isRightFarObstacle = true;
                }
            }

            //second middle rays
            if (isRightFarObstacle == false)
            {
                rayPosition = new Vector3(transform.position.x + myCollider.bounds.size.x * 1.5f, transform.position.y + 2.0f, transform.position.z);
                if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceSideFarObstacle))
                {
                    if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                    {
                        isRightFarObstacle = true;
                    }
                }
            }
        }

        //Left Front
        if ((isLeftObstacle == false) && (isLeftBorder == false))
        {
            rayPosition = new Vector3(transform.position.x - myCollider.bounds.size.x, transform.position.y + 2.0f, transform.position.z);
            if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceSideFarObstacle))
            {
                if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                {
                    isLeftFarObstacle = true;
                }
            }
            if (isLeftFarObstacle == false)
            {
                rayPosition = new Vector3(transform.position.x - myCollider.bounds.size.x * 1.5f, transform.position.y + 2.0f, transform.position.z);
                if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceSideFarObstacle))
                {
                    if (hit.collider.gameObject.tag == "trafficCar" || hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "AICar")
                    {
                        isLeftFarObstacle = true;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Finds the nearest car in this car's path within 180 units and sets isForwardObstacle and
    /// forwardObstacleDistance when that car should count as blocking.
    /// </summary>
    void CheckForward(AiControl _controlCalling)
    {
        Vector3 rayPosition;
        RaycastHit hit;

        // The mask excludes the FlareStopper and RoadGenerator layers so the forward rays pass
        // through them.
        LayerMask layerMask = ~((1 << LayerMask.NameToLayer("FlareStopper")) | (1 << LayerMask.NameToLayer("RoadGenerator")));

        // positive represents a car enabled on the right
        // negative represents a car enabled on the left

        float distanceToObstacleLeft = 2000f;
        // 2000 is beyond the 180-unit ray length, so a probe that hits nothing never wins the
        // nearest comparison below.
        float distanceToObstacleRight = 2000f;
        float distanceToObstacleMiddle = 2000f;

        rayPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
        if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceForwardObstacle, layerMask))
        {
            if (hit.collider.CompareTag("trafficCar") || hit.collider.CompareTag("Player") || hit.collider.CompareTag("AICar"))
            {
                // This is the centre-to-centre distance between the two objects, not the ray's hit
                // distance; it is only used to compare the three probes.
                distanceToObstacleMiddle = Vector3.Distance(hit.collider.gameObject.transform.position, gameObject.transform.position);
            }
        }

        // The side probes start just outside the car's edges at half the bounds width plus 0.25:
        // 1.25 units for a car 2 units wide.
        rayPosition = new Vector3(transform.position.x - myCollider.bounds.size.x / 2.0f -0.25f, transform.position.y + 2.0f, transform.position.z);
        if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceForwardObstacle, layerMask))
        {
            if (hit.collider.CompareTag("trafficCar") || hit.collider.CompareTag("Player") || hit.collider.CompareTag("AICar"))
            {
                distanceToObstacleLeft = Vector3.Distance(hit.collider.gameObject.transform.position, gameObject.transform.position);
            }
        }

        rayPosition = new Vector3(transform.position.x + myCollider.bounds.size.x / 2.0f + 0.25f, transform.position.y + 2.0f, transform.position.z);
        if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceForwardObstacle, layerMask))
        {
            if (hit.collider.CompareTag("trafficCar") || hit.collider.CompareTag("Player") || hit.collider.CompareTag("AICar"))
            {
                distanceToObstacleRight = Vector3.Distance(hit.collider.gameObject.transform.position, gameObject.transform.position);
            }
        }

        // The strictly nearest side probe picks the lane for the final ray. Ties, or a nearest
        // middle hit, fall back to the centre with offset 0.
        if ((distanceToObstacleLeft < distanceToObstacleRight) && (distanceToObstacleLeft < distanceToObstacleMiddle))
        {
            distanceFromMiddleToObstacleForward = -(myCollider.bounds.size.x) / 2.0f -0.25f;
        }
        else if ((distanceToObstacleRight < distanceToObstacleLeft) && (distanceToObstacleRight < distanceToObstacleMiddle))
        {
            distanceFromMiddleToObstacleForward = myCollider.bounds.size.x / 2.0f + 0.25f;
        }
        else
        {
            distanceFromMiddleToObstacleForward = 0;
        }

        rayPosition = new Vector3(transform.position.x + distanceFromMiddleToObstacleForward, transform.position.y + 2.0f, transform.position.z);
        // The chosen probe is cast again to get the actual hit and its distance.
        if (Physics.Raycast(rayPosition, transform.forward, out hit, distanceForwardObstacle, layerMask))
        {
            if (hit.collider.CompareTag("trafficCar") || hit.collider.CompareTag("Player") || hit.collider.CompareTag("AICar"))
            {
                if (hit.collider.CompareTag("Player"))
                {
                    PlayerControl player = hit.collider.gameObject.GetComponent<PlayerControl>();
                    // A player or AI car ahead counts as blocking only when it is slower than this
                    // car; a faster one is pulling away and is ignored.
                    if (player.ActualSpeedForward < _controlCalling.ActualSpeedForward)
                    { //while he is faster than me, do nothing
                        isForwardObstacle = true;
                        forwardObstacleDistance = hit.distance;
                    }
                }
                else if (hit.collider.gameObject.CompareTag("AICar"))
                {
                    AiControl aiControl = hit.collider.gameObject.GetComponent<AiControl>();
                    if (aiControl.ActualSpeedForward < _controlCalling.ActualSpeedForward)
                    { //while he is faster than me, do nothing
                        isForwardObstacle = true;
                        forwardObstacleDistance = hit.distance;
                    }
                }
                else
                {
                    // Traffic cars always count as blocking, whatever their speed.
                    isForwardObstacle = true;
                    forwardObstacleDistance = hit.distance;
                }
            }
        }
    }

}
