/*
 * Runs the garage and main-menu scene. Awake reads saved progress from PlayerPrefsManager and
 * StatsCars, builds one camera position per car cylinder, and sets the buy, play and unlock
 * buttons, the lock and the light for the stored car. Start then fills the stats panel, the
 * upgrade buttons and the achievements. The next and previous buttons lower the old cylinder and
 * hide the stats; SelectCar then raises the new cylinder and moves the camera, and the stats
 * reappear once the camera tween ends. The field carSelected indexes the cylinders, locks, camera
 * positions and every StatsCars array, and LoadMap copies it with the car's stats into
 * SceneTransitionOptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageScript : MonoBehaviour
{
    /// <summary>
    /// Static, so other scripts can read it without a reference to this component. Awake sets it
    /// true on a first load, DoneTransitionToPoster sets it true, and DoneTransitionToGarage sets
    /// it false.
    /// </summary>
    public static bool IsMainMenu = false;

    //External references GameObjects
    public GameObject
    	dialogFacebookError,
    	prefabFuelCanvas,
        prefabMovieForMoney,
    	buttonBuy,
    	buttonPlay,
    	buttonFacebookUnlock,
    	buttonLeaderboard;

    //External references GameObjectsParameters
    public GameObject [] carCylinders = new GameObject[5];
    /// <summary>
    /// Indexed by car index, like carCylinders; Awake toggles one entry for each name in
    /// StatsCars.carName.
    /// </summary>
    public GameObject [] carLocks = new GameObject[5];
    /// <summary>
    /// Cached from buttonBuy in Awake so that SelectCar can retint its image.
    /// </summary>
    private Button buttonBuyButton;
    /// <summary>
    /// Found by the object name "CarPriceBuy" in Awake.
    /// </summary>
    private Text buttonBuyPrice;

    //External references ColorsChange
    public Color buttonEnableColor;
    /// <summary>
    /// Buy button tint: buttonEnableColor when the car price is at most the player's money, this
    /// colour otherwise. The button stays active and visible in both cases.
    /// </summary>
    public Color buttonDisableColor;

    //External references Lights
    public Light directionalLight;
    /// <summary>
    /// Directional light intensity: lightUnlocked for a bought car, lightLocked for any other.
    /// </summary>
    public float lightUnlocked;
    public float lightLocked;

    //External references CameraObject
    public GameObject cameraMainMenu;
    /// <summary>
    /// Garage camera that moves between cameraCarPositions; cameraMainMenu is switched on in its
    /// place whenever the main menu is shown.
    /// </summary>
    public GameObject cameraObject;

    //External references PanelsAndText
    public GameObject panelMainMenu;
    public GameObject panelGarage;
    public GameObject statsObject;
    public GameObject statsCanvas;

    //Parameters Cylinder
    private Vector3 cylinderInitialRotation;
	/// <summary>
	/// Heights read in Awake: the raised height comes from cylinder 0 and the lowered height from
	/// cylinder 1, as the scene places them.
	/// </summary>
	private float cylinderPositionUp;
	private float cylinderPositionDown;
	/// <summary>
	/// Duration of the camera move, camera rotation and stats canvas slide in SelectCar. Cylinders
	/// always move over a fixed 1 second.
	/// </summary>
	public float carChangeTime= 0.7f;

    //Parameters Graphic
    public BarsStats [] graphicStats = new BarsStats[4];

    //Parameters CarStats/CameraCalcPositions
    private Vector3[] cameraCarPositions;
    /// <summary>
    /// Time to shrink statsObject to zero scale; carStatsShowTime is the time to grow it back to
    /// one.
    /// </summary>
    public float carStatsHideTime = 0.5f;
    public float carStatsShowTime = 0.5f;
    /// <summary>
    /// Shared car index. SelectCar stores it in PlayerPrefsManager.PlayerCarIndex, so the next
    /// Awake reopens on the same car.
    /// </summary>
    private int carSelected;

    //Parameters UpgradeBuyPrices
    private int
        priceActualAcceleration,
        priceActualSpeed,
        priceActualArmor,
        priceActualNitro;

    //Parameters UIGamearageString
    public Text textUpgradeSpeed,
    			textUpgradeAcceleration,
    			textUpgradeArmor,
    			textUpgradeNitro;
    public Text textCarName;
    private Text playerMoneyText;
    private Text playerStarsText;

    //Parameters CarRotationScript
    private GarageCarsRotation garageCarsRotation;

    //Parameters TunningScript
    private GarageTuningController garageTuningController;

    //Parameters SceneTransitionOptions
    private SceneTransitionOptions sceneTransitionOptions;

    //Parameters GarageSoundController
    private GarageSoundController garageSoundController;

    //Parameters PaintObject
    private PaintObjectScript paintObjectScript;

    /// <summary>
    /// Used only to unlock achievements.
    /// </summary>
    private PribevoEngine pribevoEngine;

    //Getters
    public GameObject[] CarCylinders{ get{ return carCylinders;}}
    public int CarSelected{ get{ return carSelected;}}

    /// <summary>
    /// The order matters: colour codes and text references first, then camera positions, saved
    /// progress, locks, the button state for the stored car, cylinder heights, and finally the
    /// choice between main menu and garage view.
    /// </summary>
    private void Awake()
    {
        // Caps the frame rate at 30 and keeps the screen awake while this scene runs.
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Resources.UnloadUnusedAssets();

        //Component Loading
        garageTuningController = gameObject.GetComponent<GarageTuningController>();
        garageCarsRotation = gameObject.GetComponent<GarageCarsRotation>();
        // The scene objects are looked up by name; if one is missing, the GetComponent call on the
        // null result throws.
        garageSoundController = GameObject.Find("SoundController").GetComponent<GarageSoundController>();
        paintObjectScript = gameObject.GetComponent<PaintObjectScript>();
        pribevoEngine = GameObject.Find("PribevoEngine").GetComponent<PribevoEngine>();

        // Stores only the RGB of each main paint colour as a Vector3 and drops alpha. carColorMain
        // needs at least as many entries as colorCodes.
        for (int i = 0; i < StatsCars.colorCodes.Length; ++i){
            StatsCars.colorCodes[i] =  new Vector3(paintObjectScript.carColorMain[i].r, paintObjectScript.carColorMain[i].g, paintObjectScript.carColorMain[i].b);
        }

        playerMoneyText = GameObject.Find("PlayerMoneyText").GetComponent<Text>();
        playerStarsText = GameObject.Find("PlayerStarsText").GetComponent<Text>();
        buttonBuyPrice = GameObject.Find("CarPriceBuy").GetComponent<Text>();
        buttonBuyButton = buttonBuy.GetComponent<Button>();

        //Setting distances for calculating cameraPositions
        cylinderInitialRotation = carCylinders[0].transform.rotation.eulerAngles;
        cylinderPositionUp = carCylinders[0].transform.position.y;
        cylinderPositionDown = carCylinders[1].transform.position.y;
        // Spacing along x between the first two cylinders. Camera positions assume the same
        // spacing for all cylinders: with positionCars.x = 2 and distance = 4, car 3's camera sits
        // at x = 14.
        float distance = carCylinders[1].transform.position.x - carCylinders[0].transform.position.x;

        cameraCarPositions = new Vector3[carCylinders.Length];
        GarageCamera garageCamera = cameraObject.GetComponent<GarageCamera>();

        for (int i = 0; i < cameraCarPositions.Length; ++i)
        {
            cameraCarPositions[i] = garageCamera.positionCars.position + new Vector3(distance * i, 0f, 0f);
        }

        // Car 0 is marked available and bought before PlayerPrefsManager initialises its data.
        StatsCars.SetCarAvailable(0, true);
        StatsCars.SetCarBought(0, true);

        // Read before InitializeScript. It decides at the end of Awake whether the main menu or
        // the garage view is shown.
        bool alreadyLoaded = PlayerPrefsManager.AlreadyLoaded;
        PlayerPrefsManager.InitializeScript();

        // Locks mirror the bought state: hidden for bought cars and shown for all others.
        for(int i = 0; i < StatsCars.carName.Length; ++i){
            if(StatsCars.GetCarBought(i)){
                carLocks[i].SetActive(false);
            }
            else{
                carLocks[i].SetActive(true);
            }
        }

        carSelected = PlayerPrefsManager.PlayerCarIndex;

        // Same branching as SelectCar but with no tweens; SetMainMenu or StartCameraOnCar below
        // places the camera directly.
        if (StatsCars.GetCarBought(carSelected))
        {
            buttonBuy.SetActive(false);
            buttonPlay.SetActive(true);
            buttonFacebookUnlock.SetActive(false);

            carLocks[carSelected].SetActive(false);

            directionalLight.intensity = lightUnlocked;
        }
        else
        {
            // Stops any running pulse tween on the buy button before its state is decided again.
            LeanTween.cancel(buttonBuy);

            // Car 1 has no money price; it is offered only through the Facebook unlock button,
            // which UnlockFacebookCar handles.
            if(carSelected != 1)
            {
                buttonFacebookUnlock.SetActive(false);
                buttonBuy.SetActive(true);
                
                if (StatsCars.carPrice[carSelected] <= PlayerPrefsManager.PlayerMoney)
                {
                    buttonBuyButton.image.color = buttonEnableColor;

                    // Only car 0, when affordable and not bought, pulses. The scale is reset to 1
                    // first so the ping-pong starts from normal size.
                    if(carSelected == 0){
                        buttonBuy.transform.localScale = new Vector3(1f, 1f, 1f);
                        LeanTween.scale(buttonBuy, new Vector3(1.1f,1.1f,1.1f), 0.5f).setLoopPingPong();
                    }
                }
                else
                {
                    buttonBuyButton.image.color = buttonDisableColor;
                }

                // The format groups thousands with the current culture's separator and prints "0"
                // for zero, so 15000 becomes "15,000" under an English culture.
                buttonBuyPrice.text = StatsCars.carPrice[carSelected].ToString("###,###,##0");
            }
            else{
                buttonBuy.SetActive(false);
                buttonFacebookUnlock.SetActive(true);
            }

            buttonPlay.SetActive(false);

            carLocks[carSelected].SetActive(true);

            directionalLight.intensity = lightLocked;
        }

		// Only the selected cylinder starts raised: cylinder 0, raised in the scene, is lowered first.
		carCylinders[0].transform.position = new Vector3(carCylinders[0].transform.position.x, cylinderPositionDown, carCylinders[0].transform.position.z);
		carCylinders[carSelected].transform.position = new Vector3(
            carCylinders[carSelected].transform.position.x,
			cylinderPositionUp,
            carCylinders[carSelected].transform.position.z
		);

        // The leaderboard button follows the per-car flag in
        // PlayerPrefsManager.LevelLeaderboardEnabled.
        if(PlayerPrefsManager.LevelLeaderboardEnabled[carSelected]){
            buttonLeaderboard.SetActive(true);
        }
        else{
            buttonLeaderboard.SetActive(false);
        }

        // If progress had not been loaded before this Awake, the scene opens on the main menu.
        // Otherwise it opens straight on the selected car.
        if(!alreadyLoaded)
        {
            //CameraMovement
            GarageScript.IsMainMenu = true;

            SetMainMenu();
        }
        else
        {
            StartCameraOnCar();
        }

        textCarName.text = StatsCars.carName[carSelected];
    }
    
    /// <summary>
    /// Runs after every Awake, so carSelected and the text references are already set when the
    /// stats and button states are filled. Reminder notifications are scheduled each time the scene
    /// starts.
    /// </summary>
    private void Start () 
	{
        paintObjectScript.LoadPrefsColor();

        // The transition object is looked up here rather than in Awake; it is only needed later by
        // LoadMap.
        sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();

        UpdateCarStats();
        UpdateUpgradeButtonsStats();
        UpdateCarAchievements();
        UpdateUpgradesAchievement();

        NotificationManager.SetReminderNotifications();
	}

    /// <summary>
    /// Starts lowering and un-rotating the current cylinder, then shrinks the stats before moving
    /// on. The index is neither clamped nor wrapped, so the next index must exist in every per-car
    /// array.
    /// </summary>
    public void SelectNextCar()
    {
		LeanTween.moveY(carCylinders[carSelected], cylinderPositionDown, 1f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.rotate(carCylinders[carSelected], cylinderInitialRotation, 0.5f);
        HideCarStats();

        carSelected++;

        SelectCar();
    }

    /// <summary>
    /// Mirror of SelectNextCar with a decrement. Index 0 has no lower neighbour, so the caller must
    /// not offer this on the first car.
    /// </summary>
    public void SelectPreviousCar()
    {   
		LeanTween.moveY(carCylinders[carSelected], cylinderPositionDown, 1f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.rotate(carCylinders[carSelected], cylinderInitialRotation, 0.5f);
		HideCarStats();

        carSelected--;

		SelectCar();
    }

    /// <summary>
    /// Applies carSelected to the scene. It saves the index, sets the name, and sets buttons, lock
    /// and light by bought state. It then tweens the camera and stats canvas to the car, raises its
    /// cylinder, and refreshes the leaderboard, upgrade and tuning buttons.
    /// </summary>
    public void SelectCar()
    {
        PlayerPrefsManager.PlayerCarIndex = carSelected;
        textCarName.text = StatsCars.carName[carSelected];

        if (StatsCars.GetCarBought(carSelected))
        {
            buttonBuy.SetActive(false);
            buttonPlay.SetActive(true);
            buttonFacebookUnlock.SetActive(false);

            carLocks[carSelected].SetActive(false);

            directionalLight.intensity = lightUnlocked;

            // The stats show only when the camera arrives, so they update and garageCarsRotation
            // gets its new orbit position from the camera's final location.
            LeanTween.move(cameraObject, cameraCarPositions[carSelected], carChangeTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(ShowCarStatsOwned);
            // The stats canvas slides to the car's x over the same time as the camera, so the two
            // arrive together.
            LeanTween.moveLocalX(statsCanvas, cameraCarPositions[carSelected].x, carChangeTime);
        }
        else
        {
            // Cancels the pulse tween left from a previous affordable car 0, so no other car keeps
            // pulsing.
            LeanTween.cancel(buttonBuy);

            if (carSelected != 1)
            {
                buttonBuy.SetActive(true);
                buttonFacebookUnlock.SetActive(false);
				
                // As in Awake, only the button color marks a car the player can't afford.
                if (StatsCars.carPrice[carSelected] <= PlayerPrefsManager.PlayerMoney)
                {
                    buttonBuyButton.image.color = buttonEnableColor;

                    if(carSelected == 0){
                        buttonBuy.transform.localScale = new Vector3(1f, 1f, 1f);
                        LeanTween.scale(buttonBuy, new Vector3(1.05f,1.05f,1.05f), 0.5f).setLoopPingPong();
                    }
                }
                else
                {
                    buttonBuyButton.image.color = buttonDisableColor;
                }

                buttonBuyPrice.text = StatsCars.carPrice[carSelected].ToString("###,###,##0");
            }
            else
            {
                buttonBuy.SetActive(false);
                buttonFacebookUnlock.SetActive(true);
            }


            buttonPlay.SetActive(false);

            carLocks[carSelected].SetActive(true);

			directionalLight.intensity = lightLocked;

			LeanTween.move(cameraObject, cameraCarPositions[carSelected], carChangeTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(ShowCarStatsNotOwned);
            LeanTween.moveLocalX(statsCanvas, cameraCarPositions[carSelected].x, carChangeTime);
        }

        //Rotation change needed for proper animation
        LeanTween.rotate(cameraObject, garageCarsRotation.OriginalCameraRotation.eulerAngles, carChangeTime).setEase(LeanTweenType.easeInOutSine);

        // Raises the new cylinder while the old one, started in SelectNextCar or
        // SelectPreviousCar, is still going down. Both take 1 second.
        LeanTween.moveY(
			carCylinders[carSelected], 
			cylinderPositionUp,
			1f
		).setEase(LeanTweenType.easeInOutSine);

        if(PlayerPrefsManager.LevelLeaderboardEnabled[carSelected]){
            buttonLeaderboard.SetActive(true);
        }
        else{
            buttonLeaderboard.SetActive(false);
        }

        // Locked cars get status 2 on every tuning button, the same status as fully upgraded.
        UpdateUpgradeButtonsStats();

        garageTuningController.ShowTuningButton(StatsCars.GetCarBought(carSelected));
    }

    /// <summary>
    /// Money uses the same thousands grouping as the car price; stars are shown as a plain integer.
    /// </summary>
    public void UpdatePlayerMoney()
    {
        playerMoneyText.text = PlayerPrefsManager.PlayerMoney.ToString("###,###,##0");
        playerStarsText.text = PlayerPrefsManager.PlayerStars.ToString();
    }

    /// <summary>
    /// Fills the stats and grows them back to full scale. It then syncs the orbit script with the
    /// camera's current position.
    /// </summary>
    private void ShowCarStatsOwned()
    {
        UpdateCarStats();
        LeanTween.scale(statsObject, new Vector3(1f, 1f, 1f), carStatsShowTime);
        garageCarsRotation.SetNewCameraPosition(cameraObject.transform.position);
    }

    /// <summary>
    /// Same steps as ShowCarStatsOwned; it is used as the camera-tween callback for cars not yet
    /// bought.
    /// </summary>
    private void ShowCarStatsNotOwned()
    {
        UpdateCarStats();
        LeanTween.scale(statsObject, new Vector3(1f, 1f, 1f), carStatsShowTime);
        garageCarsRotation.SetNewCameraPosition(cameraObject.transform.position);
    }

    /// <summary>
    /// Stops the orbit movement before the stats shrink, so the camera is not rotating while it
    /// moves to another car.
    /// </summary>
    private void HideCarStats()
    {
        garageCarsRotation.ResetMovement();
        LeanTween.scale(statsObject, Vector3.zero, carStatsHideTime);
    }

    /// <summary>
    /// Bar order is 0 speed, 1 acceleration, 2 armor, 3 nitro. Any upgrade preview is cleared to 0,
    /// and each counter is shown out of a fixed 3.
    /// </summary>
    private void UpdateCarStats()
    {
        graphicStats[0].UpdateActual(StatsCars.GetCarSpeed(carSelected));
        graphicStats[1].UpdateActual(StatsCars.GetCarAcceleration(carSelected));
        graphicStats[2].UpdateActual(StatsCars.GetCarArmor(carSelected));
        graphicStats[3].UpdateActual(StatsCars.GetCarNitro(carSelected));

        graphicStats[0].UpdateUpgrade(0.00f);
        graphicStats[1].UpdateUpgrade(0.00f);
        graphicStats[2].UpdateUpgrade(0.00f);
        graphicStats[3].UpdateUpgrade(0.00f);

        textUpgradeSpeed.text = StatsCars.UpgradeTimesSpeed[carSelected].ToString() + "/3";
        textUpgradeAcceleration.text = StatsCars.UpgradeTimesAcceleration[carSelected].ToString() + "/3";
        textUpgradeArmor.text = StatsCars.UpgradeTimesArmor[carSelected].ToString() + "/3";
        textUpgradeNitro.text = StatsCars.UpgradeTimesNitro[carSelected].ToString() + "/3";

        UpdatePlayerMoney();
    }

    /// <summary>
    /// Each upgrade price is the car price times that stat's cost factor, cast to int. It is stored
    /// in the priceActual fields that UpgradeStats charges. Each tuning button gets a status: 2
    /// when the stat is at upgradeMaxTimes or the car isn't bought, 0 when the player can't afford
    /// it, and 1 when it can be bought.
    /// </summary>
    public void UpdateUpgradeButtonsStats()
    {
        if (StatsCars.GetCarBought(carSelected))
        {
            // The int cast drops the fraction: a price of 12345 with factor 0.1 gives 1234.
            priceActualSpeed = (int)(StatsCars.carPrice[carSelected]*StatsCars.upgradeCostMaxSpeed);
            priceActualAcceleration = (int)(StatsCars.carPrice[carSelected]*StatsCars.upgradeCostAcceleration);
            priceActualArmor = (int)(StatsCars.carPrice[carSelected]*StatsCars.upgradeCostArmor);
            priceActualNitro = (int)(StatsCars.carPrice[carSelected]*StatsCars.upgradeCostNitro);

            garageTuningController.SpeedPrice = priceActualSpeed;
            garageTuningController.AccelerationPrice = priceActualAcceleration;
            // The armor price is passed to the controller's HandlingPrice.
            garageTuningController.HandlingPrice = priceActualArmor;
            garageTuningController.NitroPrice = priceActualNitro;

            int speedStatus = -1;
            int accelerationStatus = -1;
            int armorStatus = -1;
            int nitroStatus = -1;

            // The max check comes first, so a maxed stat shows 2 even when the player could afford
            // it.
            if (StatsCars.UpgradeTimesAcceleration[carSelected] >= StatsCars.upgradeMaxTimes){
                accelerationStatus = 2;
            }
            else if (priceActualAcceleration > PlayerPrefsManager.PlayerMoney){
                accelerationStatus = 0;
            }
            else{
                accelerationStatus = 1;
            }

            if (StatsCars.UpgradeTimesSpeed[carSelected] >= StatsCars.upgradeMaxTimes){
                speedStatus = 2;
            }
            else if (priceActualSpeed > PlayerPrefsManager.PlayerMoney){
                speedStatus = 0;
            }
            else{
                speedStatus = 1;
            }

            if (StatsCars.UpgradeTimesArmor[carSelected] >= StatsCars.upgradeMaxTimes){
                armorStatus = 2;
            }
            else if (priceActualArmor > PlayerPrefsManager.PlayerMoney){
                armorStatus = 0;
            }
            else{
                armorStatus = 1;
            }

            if (StatsCars.UpgradeTimesNitro[carSelected] >= StatsCars.upgradeMaxTimes){
                nitroStatus = 2;
            }
            else if (priceActualNitro > PlayerPrefsManager.PlayerMoney){
                nitroStatus = 0;
            }
            else{
                nitroStatus = 1;
            }

            // Arguments go in the order acceleration, speed, armor, nitro, which differs from the
            // order 0 speed, 1 acceleration used by UpgradeStats and graphicStats.
            garageTuningController.UpdateTuningButtonsStatus(carSelected, accelerationStatus, speedStatus, armorStatus, nitroStatus);
        }
        else{
            garageTuningController.UpdateTuningButtonsStatus(carSelected, 2, 2, 2, 2);
        }
    }

    /// <summary>
    /// statsIndex runs 0 speed, 1 acceleration, 2 armor, 3 nitro. The method charges the price
    /// cached by the last UpdateUpgradeButtonsStats, so that must have run for the current car.
    /// Affordability and the max count aren't checked again here; they come from the button status.
    /// </summary>
    public void UpgradeStats(int statsIndex)
    {
        // Only the slot for statsIndex is filled. Any index outside 0 to 3 changes nothing in the
        // switch, but then throws IndexOutOfRangeException at the max check.
        int[] checkForMaxUpgrade = new int[4];

        switch (statsIndex)
        {
            case 0: 
				PlayerPrefsManager.PlayerMoney -= priceActualSpeed;
				StatsCars.UpgradeTimesSpeed[carSelected]++;
				checkForMaxUpgrade[0] = StatsCars.UpgradeTimesSpeed[carSelected];
				break;
			case 1: 
				PlayerPrefsManager.PlayerMoney -= priceActualAcceleration;
				StatsCars.UpgradeTimesAcceleration[carSelected]++;
				checkForMaxUpgrade[1] = StatsCars.UpgradeTimesAcceleration[carSelected];
				break;
			case 2: 
				PlayerPrefsManager.PlayerMoney -= priceActualArmor;
				StatsCars.UpgradeTimesArmor[carSelected]++;
				checkForMaxUpgrade[2] = StatsCars.UpgradeTimesArmor[carSelected];
				break;
			case 3: 
				PlayerPrefsManager.PlayerMoney -= priceActualNitro;
				StatsCars.UpgradeTimesNitro[carSelected]++;
				checkForMaxUpgrade[3] = StatsCars.UpgradeTimesNitro[carSelected];
				break;
        }

		PlayerPrefsManager.BoughtSomething();
        // The buttons are refreshed first so their statuses use the reduced money. UpdateCarStats
        // then redraws the bars, counters and money labels.
        UpdateUpgradeButtonsStats();
        UpdateCarStats();

        // With upgradeMaxTimes of 3, the third purchase of a stat reaches 3 and deselects the
        // part. Otherwise the same part stays selected for another purchase.
        if(checkForMaxUpgrade[statsIndex] >= StatsCars.upgradeMaxTimes)
        {
            garageTuningController.UnselectTuningItem();
        }
        else
        {
            garageTuningController.SelectedTuningPart(statsIndex);
        }

		UpdateUpgradesAchievement();
    }

    /// <summary>
    /// A colour costs a flat 100. It unlocks the colour currently chosen in paintObjectScript for
    /// the selected car only, through one locked-colour array per car index 0 to 11. Without 100
    /// money, the prefabMovieForMoney prefab is spawned instead.
    /// </summary>
    public void BuyColor()
    {
        if(PlayerPrefsManager.PlayerMoney >= 100)
        {
			// Captured before SelectColor runs, so the same index is unlocked and applied.
			int tempColor = paintObjectScript.ColorSelected;


            // A car index outside 0 to 11 unlocks no colour, but still pays the 100 below.
            switch (carSelected) {
                case 0:
                    PlayerPrefsManager.PlayerColorLocked_0[tempColor] = false;
                    break;
                case 1:
                    PlayerPrefsManager.PlayerColorLocked_1[tempColor] = false;
                    break;
                case 2:
                    PlayerPrefsManager.PlayerColorLocked_2[tempColor] = false;
                    break;
                case 3:
                    PlayerPrefsManager.PlayerColorLocked_3[tempColor] = false;
                    break;
                case 4:
                    PlayerPrefsManager.PlayerColorLocked_4[tempColor] = false;
                    break;
                case 5:
                    PlayerPrefsManager.PlayerColorLocked_5[tempColor] = false;
                    break;
                case 6:
                    PlayerPrefsManager.PlayerColorLocked_6[tempColor] = false;
                    break;
                case 7:
                    PlayerPrefsManager.PlayerColorLocked_7[tempColor] = false;
                    break;
                case 8:
                    PlayerPrefsManager.PlayerColorLocked_8[tempColor] = false;
                    break;
                case 9:
                    PlayerPrefsManager.PlayerColorLocked_9[tempColor] = false;
                    break;
                case 10:
                    PlayerPrefsManager.PlayerColorLocked_10[tempColor] = false;
                    break;
                case 11:
                    PlayerPrefsManager.PlayerColorLocked_11[tempColor] = false;
                    break;
            }

			//Yo uso el script de PaintScript para asegurarme de que los cambios en el color suceden de la forma que tiene que ser
            paintObjectScript.SelectColor(tempColor, false);
            paintObjectScript.UnselectColorItem(); //Quito el parpadeo en los botones porque ya no tenia sentido
            paintObjectScript.UpdateLocks();

            // Money is taken only after the unlock and repaint. UpdatePlayerMoney refreshes the
            // labels without recomputing the upgrade button statuses.
            PlayerPrefsManager.PlayerMoney -= 100;
			PlayerPrefsManager.BoughtSomething();
            UpdatePlayerMoney();
        }
        else
        {
			Instantiate(prefabMovieForMoney);
        }
    }

    /// <summary>
    /// Charges the full car price and marks the car bought. The price isn't checked against money
    /// here; the buy button colour is the only check. The camera is already at the car, so
    /// ShowCarStatsOwned is called directly instead of through a tween.
    /// </summary>
    public void BuyCar()
    {
        buttonBuy.SetActive(false);
        buttonPlay.SetActive(true);

        carLocks[carSelected].SetActive(false);

        directionalLight.intensity = lightUnlocked;

        PlayerPrefsManager.PlayerMoney -= StatsCars.carPrice[carSelected];
        StatsCars.SetCarBought(carSelected, true);


        // The analytic gets a one-based car number (index 0 sends 1). UnlockFacebookCar sends 2
        // for car index 1.
        PribevoEngineAnalytics.SendBehaviourGameAnalytic(AnalyticsBehaviourGame.CarUnlock, (carSelected+1));

        PlayerPrefsManager.BoughtSomething();
        garageTuningController.ShowTuningButton(true);
        UpdateUpgradeButtonsStats();

        ShowCarStatsOwned();

		UpdateCarAchievements();
    }

    /// <summary>
    /// Only fills SceneTransitionOptions with the car index, its four stats and the "_Color" of its
    /// material; it doesn't load a scene itself.
    /// </summary>
    public void LoadMap()
    {
        sceneTransitionOptions.CarIndex = carSelected;

        sceneTransitionOptions.CarAcceleration = StatsCars.GetCarAcceleration(carSelected);
        sceneTransitionOptions.CarSpeed = StatsCars.GetCarSpeed(carSelected);
        sceneTransitionOptions.CarArmor = StatsCars.GetCarArmor(carSelected);
        sceneTransitionOptions.CarNitro = StatsCars.GetCarNitro(carSelected);
        sceneTransitionOptions.CarColor = paintObjectScript.CarMaterials[carSelected].GetColor("_Color"); ;
    }

    //CameraMovement
    #region Auxiliar methods
    public void MakeTransitionToGarage()
    {
		// Swaps to the garage camera and primes the orbit script with the car's rotation and
		// position before GarageCamera animates to the car. panelGarage and statsObject stay
		// hidden until DoneTransitionToGarage.
		cameraMainMenu.SetActive(false);
        cameraObject.SetActive(true);
		panelMainMenu.SetActive(false);

        GarageCamera garageCamera = cameraObject.GetComponent<GarageCamera>();

        garageCarsRotation.SetCameraRotation(garageCamera.positionCars.rotation);
        garageCarsRotation.SetNewCameraPosition(cameraCarPositions[carSelected]);

        garageCamera.GoToCars(carSelected, cameraCarPositions[carSelected]);
    }

    /// <summary>
    /// Hides the garage UI at once, while the camera swap back to cameraMainMenu waits for
    /// DoneTransitionToPoster.
    /// </summary>
    public void MakeTransitionToMainMenu()
    {
        panelGarage.SetActive(false);
        statsObject.SetActive(false);

        GarageCamera garageCamera = cameraObject.GetComponent<GarageCamera>();

		garageCamera.GoToPoster(carSelected);

    }

    /// <summary>
    /// Snaps the stats canvas to the selected car's x, shows the garage UI, and grows the stats
    /// whether or not the car is bought.
    /// </summary>
    public void DoneTransitionToGarage()
    {
        GarageScript.IsMainMenu = false;
        statsCanvas.transform.position = new Vector3(cameraCarPositions[carSelected].x, statsCanvas.transform.position.y, statsCanvas.transform.position.z);

		panelGarage.SetActive(true);
        statsObject.SetActive(true);
        ShowCarStatsOwned();
    }

    /// <summary>
    /// Completes the trip back to the menu by re-enabling the menu camera and panel.
    /// </summary>
    public void DoneTransitionToPoster()
    {
		GarageScript.IsMainMenu = true;

		cameraMainMenu.SetActive(true);
        cameraObject.SetActive(false);
		panelMainMenu.SetActive(true);
    }

    /// <summary>
    /// Starts shrinking the stats and stops the orbit movement. Then it shows only the menu camera
    /// and panel.
    /// </summary>
    private void SetMainMenu()
    {
        HideCarStats();

        cameraMainMenu.SetActive(true);
        cameraObject.SetActive(false);

        panelGarage.SetActive(false);
        panelMainMenu.SetActive(true);

        statsObject.SetActive(false);
    }

    /// <summary>
    /// Garage view with no animation: the camera is set straight to the car's position and to
    /// positionCars' rotation. The orbit script gets the same values.
    /// </summary>
    private void StartCameraOnCar()
    {
        statsCanvas.transform.position = new Vector3(cameraCarPositions[carSelected].x, statsCanvas.transform.position.y, statsCanvas.transform.position.z);
        cameraMainMenu.SetActive(false);
        cameraObject.SetActive(true);

        panelMainMenu.SetActive(false);
        panelGarage.SetActive(true);
        statsObject.SetActive(true);

        GarageCamera garageCamera = cameraObject.GetComponent<GarageCamera>();

        cameraObject.transform.rotation = garageCamera.positionCars.rotation;
        cameraObject.transform.position = cameraCarPositions[carSelected];

        garageCarsRotation.SetCameraRotation(garageCamera.positionCars.rotation);
        garageCarsRotation.SetNewCameraPosition(cameraCarPositions[carSelected]);
    }
    #endregion

    //Achievements
    #region Achievements
    private void UpdateCarAchievements()
    {
        // Counts bought cars over StatsCars.carPrice. Achievement 0 unlocks at one or more and
        // achievement 8 at twelve or more. The calls run after each car purchase, even for
        // achievements already unlocked.
        int boughtCarsQuantity = 0;

        for(int i = 0; i < StatsCars.carPrice.Length; ++i){
            if(StatsCars.GetCarBought(i) == true){
                boughtCarsQuantity++;
            }
        }

        if(boughtCarsQuantity >= 1){
            pribevoEngine.UnlockAchievement(0);
        }
        if(boughtCarsQuantity >= 12){
            pribevoEngine.UnlockAchievement(8);
        }
    }

    private void UpdateUpgradesAchievement()
    {
        // Achievement 6 unlocks once any bought car has all four stats exactly at upgradeMaxTimes.
        // The loop stops at the first such car.
        bool isAnyCarMaxUpgraded = false;

        // Checks exactly 12 cars and a maximum of upgradeMaxTimes per stat. Each StatsCars upgrade array must
        // hold at least 12 entries.
        for(int i = 0; i < 12; ++i){
            if(StatsCars.GetCarBought(i) == true){
                if(StatsCars.UpgradeTimesAcceleration[i] == StatsCars.upgradeMaxTimes && StatsCars.UpgradeTimesArmor[i] == StatsCars.upgradeMaxTimes && StatsCars.UpgradeTimesSpeed[i] == StatsCars.upgradeMaxTimes && StatsCars.UpgradeTimesNitro[i] == StatsCars.upgradeMaxTimes){
                    isAnyCarMaxUpgraded = true;
                    break;
                }
            }
        }

        if(isAnyCarMaxUpgraded == true){
            pribevoEngine.UnlockAchievement(6);
        }
    }
    #endregion

    //Facebook
    #region Facebook
    public void UnlockFacebookCar(int _contactsSent, bool isFromMainMenu)
    {
        // Two or more contacts unlock car index 1. SelectCar then reapplies the UI for whatever
        // car is currently selected, which may not be car 1. One contact shows the error dialog
        // except from the main menu, and zero or a negative count only posts a debug message.
        if(_contactsSent >= 2){
            PribevoEngineAnalytics.SendBehaviourGameAnalytic(AnalyticsBehaviourGame.CarUnlock, 2);

    		StatsCars.SetCarBought(1, true);
    		SelectCar();

    		PlayerPrefsManager.BoughtSomething();
        }
        else if (_contactsSent > 0 && _contactsSent < 2){
            if(isFromMainMenu == false){
                Instantiate(dialogFacebookError);
            }
        }
        else{
            PribevoEngine.PostDebug("ERROR SHARING WITH FACEBOOK");
        }
    }
    #endregion
}
