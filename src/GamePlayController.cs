/*
 * Sets up and runs one race scene. Awake reads the menu choices from a SceneTransitionOptions
 * object and spawns the player car and any AI rivals at a shared starting z. It also applies the
 * road texture, weather and car stats, and places the finish checkpoint or the first leaderboard
 * checkpoint. Start begins the camera and UI pan; FinishedPanning then turns off front flares and
 * colliders and starts either the tutorial or the countdown. Update turns the player's travelled
 * distance into a rounded value and, at fixed distance steps, tops up traffic ahead of the player,
 * capping heavy cars through a count and an index list that DeleteCar releases. The static
 * IsGameEnded flag stops that loop once one of the three finish methods runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GamePlayController : MonoBehaviour 
{
	public GameObject tutorialObject;
	public SlowMotionCamera slowMotionCamera;
	public InitialPanCamera initialPanCamera;
	public Material roadMaterial;
	public Texture roadOneWayTex;
	public Texture roadTwoWayTex;
	public GameObject prefabCheckpoint;
	public GameObject prefabExplotion;
	public GameObject prefabExplotionSmoke;
	public GameObject[] trafficCars;
	/// <summary>
	/// Six one-way lane markers, of which only the x position is read. SpawnAICars uses indices 0,
	/// 1, 4 and 5 for the four race rivals, and traffic may pick any of them.
	/// </summary>
	public Transform[] streetPositionsOneWay = new Transform[6];
	/// <summary>
	/// Lanes whose two-way cars keep the prefab rotation. They are paired by index with
	/// streetPositionsWrong, and GenerateTrafficCars picks index 0 to 2 from either, so both need
	/// at least three entries.
	/// </summary>
	public Transform[] streetPositionsWright = new Transform[3];
	public Transform[] streetPositionsWrong = new Transform[3];
	/// <summary>
	/// Distance, in the rounded units of distanceTravelled, between traffic top-ups in Update.
	/// </summary>
	public float distanceCheckTrafficSpawn = 30.0f;
	/// <summary>
	/// Traffic cars currently counted as alive. GenerateTrafficCars compares its size with
	/// levelTraffic, and only DeleteCar removes entries.
	/// </summary>
	private List<GameObject> trafficCarsArray = new List<GameObject>();

	/// <summary>
	/// Target number of live traffic cars. It stays fixed in normal modes and ExtendTime raises it
	/// in leaderboard mode.
	/// </summary>
	private int levelTraffic;
	/// <summary>
	/// Cap on the number of cars spawned in one top-up.
	/// </summary>
	private int levelTrafficOnce;

	/// <summary>
	/// Number of heavy cars allowed at once. actualHeavyTraffic counts those reserved or alive, and
	/// actualHeavyIndex holds their trafficCars prefab indices, so a given heavy prefab is on the
	/// road at most once.
	/// </summary>
	private int maxHeavyTraffic = 2;
	public int actualHeavyTraffic;
	public List<int> actualHeavyIndex = new List<int>();

	private GameObject playerObject;
	private PlayerControl playerControl;
	private GameObject[] aiObject;

	/// <summary>
	/// Static, so it keeps its value across scene loads. Awake sets it false and the finish methods
	/// set it true, which stops Update.
	/// </summary>
	public static bool IsGameEnded;
	private bool resetSpawner;
	/// <summary>
	/// Shared start z for the player, every AI rival, the race start and the base of the first
	/// leaderboard checkpoint.
	/// </summary>
	private float initialPositionCars = -1700.0f;
	/// <summary>
	/// Distance value at the last traffic top-up. Start sets it to minus the spawn distance, so the
	/// first top-up fires at distance 0.
	/// </summary>
	private float lastSpawnCarsFlag;
	private int leaderboardInternalIndex;
	private GameObject leaderboardActualCheckpoint;



	private LevelMode levelMode;
	public int LeaderboardInternalIndex {
		get {return leaderboardInternalIndex;}
	}

	private SceneTransitionOptions sceneTransitionOptions;
	public SceneTransitionOptions SceneTransitionScript {
		get {return sceneTransitionOptions;}
	}

	private LevelTrafficWay levelTrafficWay;
	public LevelTrafficWay TrafficType
	{
		get {return levelTrafficWay;}
	}

	public LevelMode GameType
	{
		get {return levelMode;}
	}

	private int distanceTravelled;
	public int DistanceTravelled {
		get {return distanceTravelled;}
	}
	
	private UIManager uiManager;
	private GUIManager guiManager;
	private WeatherController weatherController;

	void Awake()
	{
		Resources.UnloadUnusedAssets ();
		
		// Grab initial references
		uiManager = gameObject.GetComponent<UIManager>();
		guiManager = gameObject.GetComponent<GUIManager>();
		weatherController = gameObject.GetComponent<WeatherController>();
		
		// Get the correct data passeedin from menu
		sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
		
		// Set the correct starting weather
		weatherController.SetStartupWeather(sceneTransitionOptions.levelDayTime, sceneTransitionOptions.levelWeather);

		// Get references for the correct car based off the garage selection
		Vector3 initialPositionCar;
		// Race, time trial and leaderboard start the player at x 0. Any other mode, such as Boss,
		// starts it at x -10, apart from the single rival that SpawnAICars places at x 10.
		if(this.sceneTransitionOptions.levelMode == LevelMode.Race || this.sceneTransitionOptions.levelMode == LevelMode.TimeTrial || this.sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			initialPositionCar = new Vector3(0.0f, 0.0f, initialPositionCars);
		}
		else
		{
			initialPositionCar = new Vector3(-10.0f, 0.0f, initialPositionCars);
		}
		// Prefab path built from the garage index, e.g. index 3 gives CarsPlayer/CarPlayerIndex3.
		// Resources.Load returns null for a missing path, and Instantiate then throws.
		string carName = "CarsPlayer/CarPlayerIndex" + sceneTransitionOptions.CarIndex.ToString();
		playerObject = Instantiate(Resources.Load(carName), initialPositionCar, Quaternion.Euler(Vector3.zero)) as GameObject;
		playerObject.name = "ObjectPlayer";
		Renderer c = playerObject.transform.Find("Bodywork").Find("Body").GetComponent<Renderer>();
		// sharedMaterial edits the material asset itself, so the colour and cubemap also reach
		// every other renderer using that material. The AI cars use material instead, which gives
		// each renderer its own copy.
		Material modMaterial = c.sharedMaterial;
		modMaterial.SetColor("_Color", sceneTransitionOptions.CarColor); // set initialcolor for cars
		// The day-time enum value indexes the weather controller's cubemap array.
		modMaterial.SetTexture("_Cube", weatherController.skyboxCubemap[(int)sceneTransitionOptions.levelDayTime]); // setupskybox for car gloss reflection
		playerControl = playerObject.GetComponent<PlayerControl>();

		// Get information from sceneTransitionOptions and configure the road and traffic levels
		levelMode = sceneTransitionOptions.levelMode;
		levelTrafficWay = sceneTransitionOptions.levelTrafficWay;
		// Opposite traffic uses the one-way road texture. A LevelTrafficWay outside these three
		// leaves the texture unchanged.
		if(levelTrafficWay == LevelTrafficWay.OneWay || levelTrafficWay == LevelTrafficWay.Opposite)
		{
			roadMaterial.mainTexture = roadOneWayTex;
		}
		else if(levelTrafficWay == LevelTrafficWay.TwoWay)
		{
			roadMaterial.mainTexture = roadTwoWayTex;
		}

		// Leaderboard replaces the menu traffic count with the leaderboard minimum, and
		// ExtendTime(true) below raises it once more before play.
		levelTraffic = sceneTransitionOptions.levelTraffic;
		if(sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
		{
			levelTraffic = PlayerPrefsManager.leaderboardCarsMin;
		}
		// The per-top-up cap is a sixth of the menu value, using integer division and not the
		// leaderboard override. Values below 6 give 0, which is raised to 1; e.g. 20 gives 3 and 4
		// gives 1.
		levelTrafficOnce = sceneTransitionOptions.levelTraffic / 6;
		if(levelTrafficOnce <= 0)
			levelTrafficOnce = 1;

		// Each stat fraction is mapped onto the car's min-to-max range. Mathf.Lerp clamps the
		// fraction to 0..1, so 0.5 on a 10-to-20 range gives 15.
		playerControl.SetCarStats( Mathf.Lerp(playerControl.StatsAccelerationMin, playerControl.StatsAccelerationMax, sceneTransitionOptions.CarAcceleration), Mathf.Lerp(playerControl.StatsSpeedMin, playerControl.StatsSpeedMax, sceneTransitionOptions.CarSpeed), Mathf.Lerp(playerControl.StatsArmorMin, playerControl.StatsArmorMax, sceneTransitionOptions.CarArmor), Mathf.Lerp(playerControl.StatsNitroMin, playerControl.StatsNitroMax, sceneTransitionOptions.CarNitro) );

		// Race and Boss spawn rivals. Time trial and leaderboard spawn none and start the timer at
		// zero, leaving aiObject null; FinishedPanning only reads aiObject for Race and Boss.
		if(levelMode == LevelMode.Race)
		{
			uiManager.distanceControl.TotalAIPlayers = 4;
			SpawnAICars(4);
		}
		else if(levelMode == LevelMode.Boss)
		{
			uiManager.distanceControl.TotalAIPlayers = 1;
			SpawnAICars(1);
		}
		else if(levelMode == LevelMode.TimeTrial)
		{
			uiManager.distanceControl.TotalAIPlayers = 0;
			uiManager.TimeLeft = 0.0f;
		}
		else if(levelMode == LevelMode.Leaderboard)
		{
			uiManager.distanceControl.TotalAIPlayers = 0;
			uiManager.TimeLeft = 0.0f;
		}

		// Set up the start and finish positions for the distance control
		if(levelMode == LevelMode.Leaderboard)
		{
			// Both positions must be set before ExtendTime runs, because it places the checkpoint
			// relative to ActualPositionLeaderboard.
			uiManager.InitialPositionLeaderboard = initialPositionCars;
			uiManager.ActualPositionLeaderboard = initialPositionCars;
			// Maps the chosen level to a leaderboard slot from 0 to 11, which ExtendTime uses to
			// index its time tables. Any other level index leaves the field at its default of 0.
			switch(sceneTransitionOptions.levelIndex)
			{
			case 6:
				leaderboardInternalIndex = 0;
				break;
			case 13:
				leaderboardInternalIndex = 1;
				break;
			case 19:
				leaderboardInternalIndex = 2;
				break;
			case 27:
				leaderboardInternalIndex = 3;
				break;
			case 36:
				leaderboardInternalIndex = 4;
				break;
			case 44:
				leaderboardInternalIndex = 5;
				break;
			case 54:
				leaderboardInternalIndex = 6;
				break;
			case 64:
				leaderboardInternalIndex = 7;
				break;
			case 76:
				leaderboardInternalIndex = 8;
				break;
			case 87:
				leaderboardInternalIndex = 9;
				break;
			case 99:
				leaderboardInternalIndex = 10;
				break;
			case 108:
				leaderboardInternalIndex = 11;
				break;
			default:
				break;
			}
			ExtendTime(true);
		}
		else
		{
			uiManager.distanceControl.PositionStartRace = initialPositionCars;
			// The finish z grows with the theme array length, e.g. a length of 4 gives -1700 + 2 *
			// 2791.69 - 1000 = 2883.38. A checkpoint is placed there, 2 units up.
			uiManager.distanceControl.PositionFinishRace = initialPositionCars + (sceneTransitionOptions.levelTheme.Length - 2)*2791.69f - 1000.0f;
			Vector3 posCheckpoint = new Vector3(0.0f, 2.0f, uiManager.distanceControl.PositionFinishRace);
			Instantiate(prefabCheckpoint, posCheckpoint, prefabCheckpoint.transform.rotation);
		}

		// Reset here because the static flag keeps its value from a previous race.
		IsGameEnded = false;
	}

	void Start()
	{
		actualHeavyTraffic = 0;
		// Spawning stays off until Update first sees a distance below 15.
		resetSpawner = true;
		lastSpawnCarsFlag = -distanceCheckTrafficSpawn;
		StartPanning();
	}

	void Update()
	{
		if(IsGameEnded)
			return;

		// Counts only play time, since the early return skips this line once the game ends.
		UIFinalManager.InterstitialCounter += Time.deltaTime;
		// Offsets and scales the raw distance into the rounded units used for spawning and
		// DistanceTravelled, e.g. a raw 0 gives round(110.4015) = 110.
		distanceTravelled = Mathf.RoundToInt((playerControl.DistanceTraveled + 1104.015f) / 10.0f);
		if(resetSpawner)
		{
			// Spawning turns on only after a reading below 15. From then on, traffic is topped up
			// whenever the distance reaches the last top-up plus distanceCheckTrafficSpawn, e.g.
			// with 30, a top-up at 31 makes the next one due at 61.
			if(distanceTravelled < 15)
			{
				resetSpawner = false;
			}
		}
		else
		{
			if(distanceTravelled >= lastSpawnCarsFlag + distanceCheckTrafficSpawn)
			{
				GenerateTrafficCars();
				lastSpawnCarsFlag = distanceTravelled;
			}
		}
	}
	
	void StartPanning()
	{
		// Starts the intro pan on both UI managers and the camera.
		guiManager.StartPanning();
		uiManager.StartPanning();
		initialPanCamera.StartPanning();
	}
	
	public void FinishedPanning()
	{
		// Disable player car before countdown occurs
		for(int i = 0; i < playerControl.flaresFront.Length; i++)
		{
			// The player's front flares and front collider objects are switched off while the game
			// waits for the countdown.
			playerControl.flaresFront[i].enabled = false;
		}
		
		for(int i = 0; i < playerControl.collidersFront.Length; i++)
		{
			playerControl.collidersFront[i].SetActive(false);
		}
		
		// Setup AI Cars inactive if any
		if(sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.Boss)
		{
			// aiObject is only filled by SpawnAICars in these two modes.
			for(int i = 0 ; i < aiObject.Length; i++)
			{
				AiControl aiControl = aiObject[i].GetComponent<AiControl>();
				for(int j = 0; j < aiControl.flaresFront.Length; j++)
				{
					aiControl.flaresFront[j].enabled = false;
				}
				
				for(int j = 0; j < aiControl.collidersFront.Length; j++)
				{
					aiControl.collidersFront[j].SetActive(false);
				}
			}
		}
		
		guiManager.FinishedPanning();
		uiManager.FinishedPanning();
		uiManager.distanceControl.FinishedPanning();

		// Show the tutorial, only once, during game start;
		int tutorialShownAlready = PlayerPrefs.GetInt("TutorialShownAlready", 0);
		// The PlayerPrefs flag makes the tutorial appear only in the first game. When it appears,
		// the countdown is not started here.
		if(tutorialShownAlready == 0)
		{
			Instantiate(tutorialObject);
			PlayerPrefs.SetInt("TutorialShownAlready", 1);
		}
		else
		{
			uiManager.IsCountdown = true;
		}
	}



	void GenerateTrafficCars()
	{
		// Tops up only when fewer cars are alive than the target, spawning the shortfall capped at
		// levelTrafficOnce. E.g. a target of 12 with 5 alive and a cap of 2 makes 2 attempts; a
		// failed attempt is not retried until the next top-up.
		int spawnTraffic = levelTraffic;

		if(spawnTraffic > trafficCarsArray.Count)
		{
			spawnTraffic -= trafficCarsArray.Count;
			if(spawnTraffic > levelTrafficOnce)
				spawnTraffic = levelTrafficOnce;
			for(int i = 0; i < spawnTraffic; i++)
			{
				// Randomise a traffic car index to spawn and determine if its space is available
				int carIndexToSpawn;
				bool indexValid = false;
				// Draws prefab indices until one passes. Any index already in actualHeavyIndex is
				// rejected, and a heavy car is taken only while fewer than maxHeavyTraffic heavy
				// cars are counted. The loop has no attempt limit, so it ends only when an
				// acceptable index is drawn.
				do
				{
					carIndexToSpawn = UnityEngine.Random.Range(0, trafficCars.Length);
					TrafficCarBehaviour tempTrafficSystem = trafficCars[carIndexToSpawn].GetComponent<TrafficCarBehaviour>();
					bool heavyTraffic = tempTrafficSystem.isHeavyCar;
					
					bool sameCarAsOtherHeavy = false;
					for(int j = 0 ; j < actualHeavyIndex.Count; j++)
					{
						if(actualHeavyIndex[j] == carIndexToSpawn)
						{
							// at the moment that this car is heavy; and its the same as other heavy car existing in the same round
							sameCarAsOtherHeavy = true;
							break;
						}
					}
					
					if(sameCarAsOtherHeavy == false)
					{
						if(actualHeavyTraffic < maxHeavyTraffic || heavyTraffic == false)
						{
							// index valid (not heavy car) or heavy car, with the max allowed heavy cars (<2) existing
							indexValid = true;
							
							// if this car is heavy; then must increase from the list of actual heavy card
							if(heavyTraffic)
							{
								// The heavy slot is reserved before the spawn is tested for
								// overlap, and it is released again below if that test fails.
								actualHeavyTraffic++;
								actualHeavyIndex.Add(carIndexToSpawn);
							}
							
						}
						else if(heavyTraffic)
						{
							// index invalid, retry the randomization
							indexValid = false;
						}
					}
					else
					{
						// index invalid, retry the randomization
						indexValid = false;
					}
					
				}while(!indexValid);
				
				// Set a random street to spawn this car in (among our 2 or 3 points), and the translation (front or back)
				int streetIndex;
				int translationIndex = 0;
				// Two-way picks one of three lanes and a direction: 0 keeps the prefab rotation
				// and 1 turns the car. One-way and opposite pick any one-way lane and keep
				// translationIndex at 0.
				if(levelTrafficWay == LevelTrafficWay.TwoWay)
				{
					streetIndex = UnityEngine.Random.Range(0, 3);
					translationIndex = UnityEngine.Random.Range(0, 2);
				}
				else
				{
					streetIndex = UnityEngine.Random.Range(0, streetPositionsOneWay.Length);
				}
				
				// Spawn this new car to the selected location
				// Randomise the zPosition of the new car to mix up the spawning lining
				Vector3 newCarPosition;
				// New cars appear between 1200 and 1500 units ahead of the player's current z.
				float newCarZPos = playerObject.transform.position.z + 1300.0f + UnityEngine.Random.Range(-100.0f, 200.0f);
				if(levelTrafficWay == LevelTrafficWay.TwoWay)
				{
					if(translationIndex == 0)
					{
						// At the right lane & front translation
						newCarPosition = new Vector3(streetPositionsWright[streetIndex].transform.position.x, 0.0f, newCarZPos);
						
					}
					else
						// at the left lane & opposite translation
						newCarPosition = new Vector3(streetPositionsWrong[streetIndex].transform.position.x, 0.0f, newCarZPos);
				}
				else
				{
					newCarPosition = new Vector3(streetPositionsOneWay[streetIndex].transform.position.x, 0.0f, newCarZPos);
				}
				
				GameObject newCar;
				// One-way cars and forward two-way cars keep the prefab rotation. Opposite cars
				// and backward two-way cars are turned an extra 180 degrees about y.
				if(levelTrafficWay == LevelTrafficWay.OneWay || (levelTrafficWay == LevelTrafficWay.TwoWay && translationIndex == 0))
					newCar = Instantiate(trafficCars[carIndexToSpawn], newCarPosition, trafficCars[carIndexToSpawn].transform.rotation) as GameObject;
				else
				{
					Vector3 flipAngle = new Vector3(trafficCars[carIndexToSpawn].transform.rotation.eulerAngles.x, trafficCars[carIndexToSpawn].transform.rotation.eulerAngles.y + 180.0f, trafficCars[carIndexToSpawn].transform.rotation.eulerAngles.z);
					newCar = Instantiate(trafficCars[carIndexToSpawn], newCarPosition, Quaternion.Euler(flipAngle)) as GameObject;
				}
				TrafficCarBehaviour trafficCarBehaviourOfNewCar = newCar.GetComponent<TrafficCarBehaviour>();
				
				// Get index indicating the new car is heavy (if it is), so we can redeuce to total of heavy cars by 1 if it is deleted
				if(trafficCarBehaviourOfNewCar.isHeavyCar)
					trafficCarBehaviourOfNewCar.ActualHeavyIndex = carIndexToSpawn;
				
				
				// Try and determine if this new spawned car will overlap with existing cars
				// optimise by only checking cars that are either within x,z of the new spawn cars
				List<GameObject> listOfCarsForSpawnChecking = new List<GameObject>();
				// Only cars whose centre lies within the new collider's half size plus 100 on both
				// x and z go to the overlap test. E.g. a 4 by 10 collider keeps cars within 102 in
				// x and 105 in z.
				float minimumDistanceCheckX = 100.0f;
				float minimumDistanceCheckZ = 100.0f;
				for(int j = 0; j < trafficCarsArray.Count; j++)
				{
					if(trafficCarsArray[j].transform.position.z >= newCar.transform.position.z - trafficCarBehaviourOfNewCar.MyCollider.bounds.size.z/2.0f - minimumDistanceCheckZ 
					   && trafficCarsArray[j].transform.position.z <= newCar.transform.position.z + trafficCarBehaviourOfNewCar.MyCollider.bounds.size.z/2.0f + minimumDistanceCheckZ)
					{
						if(trafficCarsArray[j].transform.position.x >= newCar.transform.position.x - trafficCarBehaviourOfNewCar.MyCollider.bounds.size.x/2.0f - minimumDistanceCheckX 
						   && trafficCarsArray[j].transform.position.x <= newCar.transform.position.x + trafficCarBehaviourOfNewCar.MyCollider.bounds.size.x/2.0f + minimumDistanceCheckX)
						{
							listOfCarsForSpawnChecking.Add(trafficCarsArray[j]);
						}
					}
				}
				
				float groundCheckDistance = 1.0f;
				float groundCheckLength = 10.0f;
				// CheckSpawnOverlap makes the decision using that shortlist; the two ground values
				// are passed through unchanged.
				bool overlappingDetected = trafficCarBehaviourOfNewCar.CheckSpawnOverlap(listOfCarsForSpawnChecking, groundCheckDistance, groundCheckLength);
			
				if(!overlappingDetected)
				{
					
					// LoadData gets the lane array the car was placed from and the same lane
					// index. The last argument is true for cars at the prefab rotation and false
					// for turned ones. Only cars that get here are added to trafficCarsArray.
					if(levelTrafficWay == LevelTrafficWay.TwoWay)
					{
						if(translationIndex == 0)
						{
							trafficCarBehaviourOfNewCar.LoadData(uiManager, this, playerObject, streetPositionsWright, streetIndex, true);
						}
						else
						{
							trafficCarBehaviourOfNewCar.LoadData(uiManager, this, playerObject, streetPositionsWrong, streetIndex, false);
						}
					}
					else if(levelTrafficWay == LevelTrafficWay.OneWay)
					{
						trafficCarBehaviourOfNewCar.LoadData(uiManager, this, playerObject, streetPositionsOneWay, streetIndex, true);
					}
					else if(levelTrafficWay == LevelTrafficWay.Opposite)
					{
						trafficCarBehaviourOfNewCar.LoadData(uiManager, this, playerObject, streetPositionsOneWay, streetIndex, false);
					}
					
					trafficCarsArray.Add(newCar);
				}
				else
				{
					// Traffic car spawn probably overlapping with other traffic cars; so delete it and continue for loop 
					if(trafficCarBehaviourOfNewCar.isHeavyCar)
					{
						// Undoes the reservation made in the selection loop; List.Remove drops the
						// first matching prefab index.
						actualHeavyTraffic--;
						actualHeavyIndex.Remove(carIndexToSpawn);
					}
					Destroy(newCar);
				}
			}
		}
	}

	public void DeleteCar(GameObject _gameObjectToDelete)
	{
		// Only a car found in trafficCarsArray changes any state; an unknown object is ignored.
		for(int i = 0; i < trafficCarsArray.Count; i++)
		{
			if(trafficCarsArray[i] == _gameObjectToDelete)
			{
				// Determine if its a heavy car being deleted
				TrafficCarBehaviour tempTrafficSystem = _gameObjectToDelete.GetComponent<TrafficCarBehaviour>();
				// The heavy count and index list are released here (and for a spawn dropped on
				// overlap), so a heavy car removed without calling DeleteCar keeps its slot taken.
				if(tempTrafficSystem.isHeavyCar)
				{
					// reduce the existing heavy traffic number by 1
					actualHeavyTraffic--;
					
					// Matches on the prefab index stored on the car at spawn and removes one
					// occurrence.
					for(int j = 0 ; j < actualHeavyIndex.Count; j++)
					{
						if(actualHeavyIndex[j] == tempTrafficSystem.ActualHeavyIndex)
						{
							// exactly the same index (and value) as the car index in the carssarray; so removing it
							actualHeavyIndex.RemoveAt(j);
							break;
						}
					}
				}
				
				// Remove car from the traffic list
				trafficCarsArray.RemoveAt(i);
				break;
			}
		}
	}

	void SpawnAICars(int amountOfAis)
	{
		// Replaces aiObject with a new array sized to the requested count.
		aiObject = new GameObject[amountOfAis];
		List<int> normalCarsIndex = new List<int>();

		for(int i = 0 ; i < amountOfAis ; i++)
		{
			Vector3 initialPosition = Vector3.zero;
			// Four rivals start on one-way lanes 0, 1, 4 and 5, with lanes 1 and 4 shifted by +3
			// and -3 in x. A single rival starts at x 10, and any other count leaves x at 0.
			if(amountOfAis == 4)
			{
				switch(i)
				{
				case 0:
					initialPosition = new Vector3(streetPositionsOneWay[0].transform.position.x, 0.0f, initialPositionCars);
					break;
				case 1:
					initialPosition = new Vector3(streetPositionsOneWay[1].transform.position.x + 3.0f, 0.0f, initialPositionCars);
					break;
				case 2:
					initialPosition = new Vector3(streetPositionsOneWay[4].transform.position.x - 3.0f, 0.0f, initialPositionCars);
					break;
				case 3:
					initialPosition = new Vector3(streetPositionsOneWay[5].transform.position.x , 0.0f, initialPositionCars);
					break;
				default:
					break;
				}
			}
			else if(amountOfAis == 1)
			{
				initialPosition = new Vector3(10.0f, 0.0f, initialPositionCars);
			}
			
			// Randomise the z-axis positions on spawn to prevent lining
			initialPosition += new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-3.0f, 3.0f));
			
			// Race and Boss load the special prefab chosen for each rival in column 0 of
			// CarModelColor. Other modes draw distinct indices from 0 to 15 out of the normal set,
			// so this loop ends only for at most 16 rivals.
			string newCarResourceName = string.Empty;
			if(sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.Boss)
			{
				newCarResourceName = "CarsAISpecial/CarAIIndex" + sceneTransitionOptions.CarModelColor[i, 0].ToString();
			}
			else
			{
				bool carFound = true;
				int indexToLoad = 0;
				
				do
				{
					carFound = true;
					indexToLoad = UnityEngine.Random.Range(0, 16);
					for(int j = 0 ; j<normalCarsIndex.Count; j++)
					{
						if(normalCarsIndex[j] == indexToLoad)
						{
							carFound = false;
							break;
						}
					}
				}while(carFound == false);
				normalCarsIndex.Add(indexToLoad);
				newCarResourceName = "CarsAINormal/CarAINormal" + indexToLoad.ToString();
				
			}
			aiObject[i] = Instantiate(Resources.Load(newCarResourceName), initialPosition, Quaternion.Euler(Vector3.zero)) as GameObject;
			aiObject[i].name = "ObjectAI_" + i.ToString();

			// do cars setup
			if(sceneTransitionOptions.levelMode == LevelMode.Race || sceneTransitionOptions.levelMode == LevelMode.Boss)
			{
				Renderer c = aiObject[i].transform.Find("Bodywork").Find("Body").GetComponent<Renderer>();
				// material returns a per-renderer copy, so each rival keeps its own colour. The
				// colour comes from StatsCars.colorCodes at column 1 of CarModelColor, with alpha
				// 1.
				Material modMaterial = c.material;
				modMaterial.SetTexture("_Cube", weatherController.skyboxCubemap[(int)sceneTransitionOptions.levelDayTime]); // setupskybox for car gloss reflection
				Color changibleColor = new Color(StatsCars.colorCodes[sceneTransitionOptions.CarModelColor[i, 1]].x , StatsCars.colorCodes[sceneTransitionOptions.CarModelColor[i, 1]].y, StatsCars.colorCodes[sceneTransitionOptions.CarModelColor[i, 1]].z, 1.0f);
				modMaterial.SetColor("_Color", changibleColor); // set initialcolor for cars
			}
			AiControl aic = aiObject[i].GetComponent<AiControl>();
			// Rival i's enemy stat fractions are mapped onto the AI's ranges as for the player,
			// with the third value going to the handling range.
			aic.SetCarStats( Mathf.Lerp(aic.StatsAccelerationMin, aic.StatsAccelerationMax, sceneTransitionOptions.CarEnemyAcceleration[i]), Mathf.Lerp(aic.StatsSpeedMin, aic.StatsSpeedMax, sceneTransitionOptions.CarEnemySpeed[i]), Mathf.Lerp(aic.StatsHandlingMin, aic.StatsHandlingMax, sceneTransitionOptions.CarEnemyArmor[i]), Mathf.Lerp(aic.StatsNitroMin, aic.StatsNitroMax, sceneTransitionOptions.CarEnemyNitro[i]) );
			AiController aid = aiObject[i].GetComponent<AiController>();
			// The multipliers for running ahead and behind are picked from tables indexed by the
			// difficulty enum.
			aid.SpeedMultiplierAhead = PlayerPrefsManager.difficultySpeedMultiplierAhead[(int)sceneTransitionOptions.levelDifficulty];
			aid.SpeedMultiplierBehind = PlayerPrefsManager.difficultySpeedMultiplierBehind[(int)sceneTransitionOptions.levelDifficulty];
		}
	}

	/// <summary>
	/// Each reached checkpoint raises traffic by a fixed step up to the leaderboard maximum, adds
	/// the slot's time bonus (the first call its initial time) and places the next checkpoint a
	/// fixed distance further on.
	/// </summary>
	public void ExtendTime(bool firstTime)
	{
		// The first call has no earlier checkpoint to remove.
		if(firstTime == false)
			Destroy( leaderboardActualCheckpoint);

		// Traffic rises by the step and is then clamped, e.g. a step of 3 with a maximum of 20
		// takes 19 to 20, and further calls leave it there.
		if(levelTraffic < PlayerPrefsManager.leaderboardCarsMax)
		{
			levelTraffic += PlayerPrefsManager.leaderboardCarsIncrease;
			if(levelTraffic > PlayerPrefsManager.leaderboardCarsMax)
				levelTraffic = PlayerPrefsManager.leaderboardCarsMax;
		}
		// Time is added, not set; Awake zeroes TimeLeft before the first call.
		uiManager.TimeLeft += firstTime ? PlayerPrefsManager.leaderboardTimeInitial[leaderboardInternalIndex] : PlayerPrefsManager.leaderboardTimeIncrement[leaderboardInternalIndex];
		// Each checkpoint sits one leaderboard distance beyond the last one, starting from -1700,
		// and its z becomes the new base.
		Vector3 posCheckpoint = new Vector3(0.0f, 2.0f, uiManager.ActualPositionLeaderboard + PlayerPrefsManager.leaderboardDistanceCheckpoint);
		uiManager.ActualPositionLeaderboard = posCheckpoint.z;
		leaderboardActualCheckpoint = Instantiate(prefabCheckpoint, posCheckpoint, prefabCheckpoint.transform.rotation) as GameObject;
	}

	public void FinishedRace()
	{
		// Setting the flag first stops Update and any further traffic spawning. The finish UI
		// follows after 1 second through Invoke.
		IsGameEnded = true;
		uiManager.FinishedRace();
		Invoke("ShowFinishRaceUI", 1.0f);
	}

	void ShowFinishRaceUI()
	{
		guiManager.FinishedGame(0);
	}
	
	public void FinishedRaceDead()
	{
		IsGameEnded = true;
		
		// Explosion and smoke are placed 1 and 1.5 units above the player and parented to it, so
		// they move with the car. The result UI waits 5 seconds.
		Vector3 explotionPos = new Vector3(playerObject.transform.position.x , playerObject.transform.position.y + 1.0f, playerObject.transform.position.z);
		GameObject explotion = Instantiate(prefabExplotion, explotionPos , prefabExplotion.transform.rotation) as GameObject;
		explotionPos = new Vector3(playerObject.transform.position.x , playerObject.transform.position.y + 1.5f, playerObject.transform.position.z);
		GameObject explotionsmoke = Instantiate(prefabExplotionSmoke, explotionPos , prefabExplotionSmoke.transform.rotation) as GameObject;
		explotion.transform.SetParent(playerObject.transform);
		explotionsmoke.transform.SetParent(playerObject.transform);
		Invoke("ShowFinishDeadUI", 5.0f);
	}
	
	void ShowFinishDeadUI()
	{
		guiManager.FinishedGame(1);
	}
	public void FinishedRaceTimeUp()
	{
		IsGameEnded = true;
		// Time-up shows its screen at once with code 2, while finish and death use 0 and 1.
		guiManager.FinishedGame(2);
	}
	
	public void DestroyWorld()
	{
		// Removes every object tagged AICar, then has the RoadGenerator on this object tear down
		// the road, then destroys the player car. trafficCarsArray and the heavy counters are left
		// as they are.
		GameObject[] g =  GameObject.FindGameObjectsWithTag("AICar");
		for(int i = 0; i < g.Length ; i ++)
		{
			Destroy(g[i]);
		}
		RoadGenerator roadGenerator = gameObject.GetComponent<RoadGenerator>();
		roadGenerator.DestroyWorld();
		Destroy(playerObject);
	}
}
