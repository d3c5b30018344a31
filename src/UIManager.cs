using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's HUD and rules: runs the 3-2-1-GO countdown that holds the cars, passes the touch
/// controls to the player's car, counts the time, and ends the race at the finish, on time up or
/// when the car is wasted.
/// </summary>
public class UIManager : MonoBehaviour 
{
	public DistanceControl distanceControl;
	public GameObject cameraObject;
	public Image nitroBar;
	public Image healthBar;
	public Text speedText;
	public Text timeText;
	public Text countdownText;

	// The speed shown is ActualSpeedForward / 100 in km/h, and the car moves ActualSpeedForward *
	// 0.02 units a second, so 1 km/h is 2 units a second and a kilometre is 7200 units.
	private float speedToKmh = 0.01f;
	private float unitsPerKm = 7200.0f;
	private float kmToMiles = 0.621371f;

	private float countdownTimeLeft = 3.0f;
	private bool raceStarted;
	private bool nitroShown;

	private GameObject playerObject;
	private PlayerControl playerControl;
	private GamePlayController gameplayController;
	private UICarControls uiCarControls;
	private CameraBehaviour cameraBehaviour;

	private bool isCountdown;
	public bool IsCountdown {
		get {return isCountdown;}
		set {isCountdown = value;}
	}

	/// <summary>
	/// Seconds driven in a time trial or a race; in a leaderboard race the seconds left.
	/// </summary>
	private float timeLeft;
	public float TimeLeft {
		get {return timeLeft;}
		set {timeLeft = value;}
	}

	private float initialPositionLeaderboard;
	public float InitialPositionLeaderboard {
		get {return initialPositionLeaderboard;}
		set {initialPositionLeaderboard = value;}
	}

	/// <summary>
	/// The z of the next leaderboard checkpoint; reaching it extends the time.
	/// </summary>
	private float actualPositionLeaderboard;
	public float ActualPositionLeaderboard {
		get {return actualPositionLeaderboard;}
		set {actualPositionLeaderboard = value;}
	}

	private float actualDistanceLeaderboard;
	public float ActualDistanceLeaderboard {
		get {return actualDistanceLeaderboard;}
	}

	void Start()
	{
		gameplayController = gameObject.GetComponent<GamePlayController>();
		uiCarControls = gameObject.GetComponent<UICarControls>();
		cameraBehaviour = cameraObject.GetComponent<CameraBehaviour>();
		// The player's car is made in GamePlayController.Awake, so it exists by now.
		playerObject = GameObject.Find("ObjectPlayer");
		playerControl = playerObject.GetComponent<PlayerControl>();
	}

	void Update()
	{
		if(isCountdown)
		{
			UpdateCountdown();
		}

		// The car is destroyed with the world when the results show.
		if(playerControl == null)
			return;

		float speed = playerControl.ActualSpeedForward * speedToKmh;
		if(!PlayerPrefsManager.enableKMH)
			speed *= kmToMiles;
		speedText.text = Mathf.RoundToInt(speed).ToString();

		if(!raceStarted || GamePlayController.IsGameEnded)
			return;

		// The car turns nitro off itself when the bar runs out, even while the button is held.
		if(nitroShown && !playerControl.IsNitro)
		{
			nitroShown = false;
			uiCarControls.UpdateNitro(false);
		}

		float playerPosition = playerObject.transform.position.z;
		if(gameplayController.GameType == LevelMode.Leaderboard)
		{
			actualDistanceLeaderboard = (playerPosition - initialPositionLeaderboard) / unitsPerKm;
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0.0f)
			{
				timeLeft = 0.0f;
				timeText.text = ConvertToTimeFormat(timeLeft);
				ReleaseControls();
				gameplayController.FinishedRaceTimeUp();
				return;
			}
			timeText.text = ConvertToTimeFormat(timeLeft);

			// ExtendTime moves ActualPositionLeaderboard on to the next checkpoint.
			if(playerPosition >= actualPositionLeaderboard)
			{
				gameplayController.ExtendTime(false);
			}
		}
		else
		{
			timeLeft += Time.deltaTime;
			timeText.text = ConvertToTimeFormat(timeLeft);

			// A time trial runs out once the time driven passes the level's third target time.
			if(gameplayController.GameType == LevelMode.TimeTrial && timeLeft > gameplayController.SceneTransitionScript.levelTime[2])
			{
				ReleaseControls();
				gameplayController.FinishedRaceTimeUp();
				return;
			}

			if(playerPosition >= distanceControl.PositionFinishRace)
			{
				gameplayController.FinishedRace();
			}
		}
	}

	/// <summary>
	/// Shows 3, 2 and 1 for a second each of scaled time, then GO for a second while the race
	/// starts.
	/// </summary>
	void UpdateCountdown()
	{
		countdownText.gameObject.SetActive(true);
		countdownTimeLeft -= Time.deltaTime;
		if(countdownTimeLeft > 0.0f)
		{
			// 2.97 seconds left shows 3, 0.5 shows 1.
			countdownText.text = ((int)countdownTimeLeft + 1).ToString();
		}
		else
		{
			countdownText.text = "GO!";
			StartRace();
			Invoke("HideCountdown", 1.0f);
		}
	}

	void HideCountdown()
	{
		countdownText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ends the hold that GamePlayController.FinishedPanning put on the cars and lets the player's
	/// car accelerate by itself.
	/// </summary>
	void StartRace()
	{
		isCountdown = false;
		raceStarted = true;

		for(int i = 0; i < playerControl.flaresFront.Length; i++)
		{
			playerControl.flaresFront[i].enabled = true;
		}
		for(int i = 0; i < playerControl.collidersFront.Length; i++)
		{
			playerControl.collidersFront[i].SetActive(true);
		}

		for(int i = 0; i < distanceControl.TotalAIPlayers; i++)
		{
			AiControl aiControl = GameObject.Find("ObjectAI_" + i.ToString()).GetComponent<AiControl>();
			for(int j = 0; j < aiControl.flaresFront.Length; j++)
			{
				aiControl.flaresFront[j].enabled = true;
			}
			for(int j = 0; j < aiControl.collidersFront.Length; j++)
			{
				aiControl.collidersFront[j].SetActive(true);
			}
		}

		playerControl.IsAccelerating = true;
		uiCarControls.UpdateAccelerator(true);
	}

	public void StartPanning()
	{
		countdownText.gameObject.SetActive(false);
		healthBar.fillAmount = 1.0f;
		nitroBar.fillAmount = 1.0f;
		timeText.text = ConvertToTimeFormat(timeLeft);
	}

	/// <summary>
	/// The main camera takes the player's chosen view as the opening pan hands over to it.
	/// </summary>
	public void FinishedPanning()
	{
		cameraBehaviour.SetCameraProperties(true);
	}

	/// <summary>
	/// Called by GamePlayController.FinishedRace: keeps the finishing order for the results.
	/// </summary>
	public void FinishedRace()
	{
		raceStarted = false;
		ReleaseControls();
		// Without rivals DistanceControl has no ranking to take.
		if(distanceControl.TotalAIPlayers > 0)
		{
			distanceControl.FinishedRace();
		}
	}

	/// <summary>
	/// Switches the main camera to the next view and saves the choice.
	/// </summary>
	public void ChangeCamera()
	{
		cameraBehaviour.ChangeCamera();
		PlayerPrefsManager.SaveOptions();
	}

	/// <summary>
	/// Shows the car's health; at zero the race ends as wasted.
	/// </summary>
	public void UpdatePlayerHealth()
	{
		healthBar.fillAmount = playerControl.CarHealth;
		if(playerControl.CarHealth <= 0.0f && !GamePlayController.IsGameEnded)
		{
			raceStarted = false;
			ReleaseControls();
			gameplayController.FinishedRaceDead();
		}
	}

	/// <summary>
	/// Minutes, seconds and hundredths; e.g. 83.456 gives "01:23.45".
	/// </summary>
	public string ConvertToTimeFormat(float seconds)
	{
		int hundredths = (int)(seconds * 100.0f);
		int minutes = hundredths / 6000;
		int wholeSeconds = (hundredths / 100) % 60;
		return minutes.ToString("00") + ":" + wholeSeconds.ToString("00") + "." + (hundredths % 100).ToString("00");
	}

	// Touch controls: each button's press and release, wired as the scene's buttons. Presses count
	// only while the race runs; releases always do.
	public void LeftDown()
	{
		if(!CanDrive())
			return;
		playerControl.IsLeft = true;
		uiCarControls.UpdateLeftArrow(true);
	}

	public void LeftUp()
	{
		playerControl.IsLeft = false;
		uiCarControls.UpdateLeftArrow(false);
	}

	public void RightDown()
	{
		if(!CanDrive())
			return;
		playerControl.IsRight = true;
		uiCarControls.UpdateRightArrow(true);
	}

	public void RightUp()
	{
		playerControl.IsRight = false;
		uiCarControls.UpdateRightArrow(false);
	}

	public void BrakeDown()
	{
		if(!CanDrive())
			return;
		playerControl.IsBreaking = true;
		uiCarControls.UpdateBrake(true);
		uiCarControls.UpdateAccelerator(false);
	}

	public void BrakeUp()
	{
		playerControl.IsBreaking = false;
		uiCarControls.UpdateBrake(false);
		uiCarControls.UpdateAccelerator(raceStarted);
	}

	/// <summary>
	/// Nitro fires only while the bar holds some; the car turns it off itself when the bar runs
	/// out.
	/// </summary>
	public void NitroDown()
	{
		if(!CanDrive())
			return;
		playerControl.IsNitro = true;
		nitroShown = playerControl.IsNitro;
		uiCarControls.UpdateNitro(nitroShown);
	}

	public void NitroUp()
	{
		playerControl.IsNitro = false;
		nitroShown = false;
		uiCarControls.UpdateNitro(false);
	}

	bool CanDrive()
	{
		return raceStarted && !GamePlayController.IsGameEnded;
	}

	void ReleaseControls()
	{
		LeftUp();
		RightUp();
		BrakeUp();
		NitroUp();
	}
}
