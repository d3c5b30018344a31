/*
 * Handles map input. A horizontal swipe sets a Z velocity for the camera, which is capped, slowed
 * by a fixed rate each frame and kept between startZPosition and LimitZPosition. Each frame a
 * forward raycast from the camera finds the level under it, and a newly hit level moves the
 * particle selector and is passed to MapMenuController.SelectLevel. Buttons step between levels
 * with a short tween, start a race when fuel is left, open the current level's leaderboard or
 * return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapMenuInputScript : MonoBehaviour
{
	/// <summary>
	/// Shared with MapMenuController.PrepareMap, which may raise it to a boss's Z. Awake resets it
	/// to endZPosition so a limit from an earlier load does not carry over. Z falls further along
	/// the map, so this is the lowest Z allowed.
	/// </summary>
	public static float LimitZPosition;
	public GameObject prefabDialogMovieFuel;
	public Transform cameraTransform;
	public GameObject prefabParticlesSelector;
	
	public Slider scrollbarSlider;
	
	private GameObject cameraObject;
	
	private MapMenuController mapMenuController;
	private GarageSoundController garageSoundController;
	private PribevoEngine pribevoEngine;
	
	/// <summary>
	/// Camera velocity in Z units per second. A positive value moves toward startZPosition.
	/// </summary>
	private float touchDirection = 0;
	private LevelObject lastLevelSelectedScript;
	
	private float scrollSpeed = 0.2f;
	/// <summary>
	/// Velocity is capped at 400 and decays by 300 per second, so a capped swipe coasts for about
	/// 1.33 s.
	/// </summary>
	private float cameraMaxSpeedAccumulation = 400;
	private float cameraDecreaseMovement = 300;
	
	private float startZPosition = 40f;
	private float endZPosition = -2320f;

	/// <summary>
	/// Holds the fingerId of the tracked touch, or -1 when no touch is tracked.
	/// </summary>
	private int actualTouchIndex = -1;

	private int lastLevelSelected = -1;

	void Awake()
	{
		mapMenuController = gameObject.GetComponent<MapMenuController> ();
		garageSoundController = GameObject.Find ("SoundController").GetComponent<GarageSoundController>();
		pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
		
		cameraObject = cameraTransform.gameObject;
		LimitZPosition = endZPosition;
	}
	
	public void SetStartingPosition()
	{
		// Places the camera by the stored level index at about 21.19 units per level. For example,
		// index 10 gives 40 − 211.87 − 10 ≈ −181.87.
		float startingPosition = startZPosition - (PlayerPrefsManager.PlayerLevelIndex * 21.18747f) - 10f;

		if (MapMenuController.comingFromRace) {
						// After a win, the camera goes 5 units past the next level, so the raycast
						// lands on it. This needs LevelsScript to have an entry at index + 1.
						if (MapMenuController.comingFromWin && PlayerPrefsManager.PlayerLevelIndex < 111) {
								float position = (mapMenuController.LevelsScript [PlayerPrefsManager.PlayerLevelIndex + 1].transform.position).z + 5;
								cameraTransform.position = new Vector3 (cameraTransform.position.x, cameraTransform.position.y, position);
						} else {
								cameraTransform.position = new Vector3 (cameraTransform.position.x, cameraTransform.position.y, startingPosition);
						}
		} else {
			cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, startingPosition);
		}
		
		SetScrollbarPosition ();
	}

	void Update () {
		if (!CanvasDialogDefault.IsOpen && !ControllerMenuFirstTime.IsOpen) {
			if (Input.touchCount > 0) {
				// Only the first touch is read, and Moved counts only if it is the finger captured
				// on Began.
				Touch touch = Input.GetTouch (0);
				
				switch (touch.phase) {
				//Began
				case TouchPhase.Began:
					if (actualTouchIndex == -1) {
						actualTouchIndex = touch.fingerId;
						touchDirection = 0;
					}
					break;
				
				//Moved
				case TouchPhase.Moved:
					if (touch.fingerId == actualTouchIndex) {
						float positionDirection = touch.deltaPosition.x;
						float deltaMagnitude = new Vector3 (touch.deltaPosition.x, 0f, 0f).magnitude;
						// Speed is the horizontal pixel delta per second times 0.2. Example: 30 px
						// in 0.016 s gives 375. A deltaTime of 0 gives infinity, and the velocity
						// is left unchanged.
						float deltaSpeed = deltaMagnitude / touch.deltaTime * scrollSpeed;
					
						if (!float.IsInfinity (deltaSpeed)) {
							if (positionDirection > 0f) {
								touchDirection = deltaSpeed;
							} else if (positionDirection < 0f) {
								touchDirection = -deltaSpeed;
							}
						}
					}
					break;
				
				//Ended
				case TouchPhase.Ended:
					if (touch.fingerId == actualTouchIndex) {
						actualTouchIndex = -1;
					}
					break;
				
				//Cancelled
				case TouchPhase.Canceled:
					if (touch.fingerId == actualTouchIndex) {
						actualTouchIndex = -1;
					}
					break;
				}
			}
			
			if (touchDirection != 0f) {
				if (touchDirection > cameraMaxSpeedAccumulation) {
					touchDirection = cameraMaxSpeedAccumulation;
				} else if (touchDirection < -cameraMaxSpeedAccumulation) {
					touchDirection = -cameraMaxSpeedAccumulation;
				}
			
				cameraTransform.position = new Vector3 (cameraTransform.position.x, cameraTransform.position.y, cameraTransform.position.z + touchDirection * Time.deltaTime);
			
		
				// Friction moves the velocity toward 0 and snaps it to 0 rather than letting it
				// change sign.
				if (touchDirection > 0f) {
					if (touchDirection - (cameraDecreaseMovement * Time.deltaTime) > 0f) {
						touchDirection = touchDirection - cameraDecreaseMovement * Time.deltaTime;
					} else {
						touchDirection = 0f;
					}
				} else if (touchDirection < 0f) {
					if (touchDirection + (cameraDecreaseMovement * Time.deltaTime) < 0f) {
						touchDirection = touchDirection + cameraDecreaseMovement * Time.deltaTime;
					} else {
						touchDirection = 0f;
					}
				}
			
				// The velocity is zeroed at either bound so the camera stops there instead of
				// pressing against the clamp.
				if (cameraTransform.position.z > startZPosition) {
					touchDirection = 0f;
					cameraTransform.position = new Vector3 (cameraTransform.position.x, cameraTransform.position.y, startZPosition);
				} else if (cameraTransform.position.z < LimitZPosition) {
					touchDirection = 0f;
					cameraTransform.position = new Vector3 (cameraTransform.position.x, cameraTransform.position.y, LimitZPosition);
				}
				
				SetScrollbarPosition ();
			}
			
			RaycastHit hit;
			// A new level is selected and the click clip plays only when the hit level differs
			// from the last one. This avoids reselecting the same level every frame.
			if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, 100)) {
				LevelObject levelScript = hit.transform.GetComponent<LevelObject>();
				
				if(levelScript.levelIndex != lastLevelSelected)
				{
					SelectLevel(levelScript);
					garageSoundController.PlayClip(0);
				}
			}
			
			if ((Input.GetKeyDown(KeyCode.Escape))) {
				ButtonHome();
			}
		}
	}
	
	/// <summary>
	/// Maps Z onto 0..1 as (start − z)/(start − end). Example: z = −1140 gives 1180/2360 = 0.5.
	/// Mathf.Lerp clamps, so positions past the ends give 0 or 1.
	/// </summary>
	private void SetScrollbarPosition()
	{
		float normalizedPosition = -(cameraTransform.position.z - startZPosition);
		
		scrollbarSlider.value = Mathf.Lerp(0f, 1f, normalizedPosition / -(endZPosition - startZPosition));
	}
	
	public void ButtonNextLevel()
	{
		bool doAction = true;
		
		// When no level is selected (−1), this targets entry 0. The last entry refuses the step
		// and plays clip 1.
		if(lastLevelSelected >= mapMenuController.LevelsScript.Count - 1)
		{
			doAction = false;
		}
		
		if(doAction)
		{
			float newPosition = (mapMenuController.LevelsScript [lastLevelSelected + 1].transform.position).z + 5;
		
			// The target sits 5 units past the level's Z. A target more than 5 below
			// LimitZPosition lies beyond the unbeaten boss, so the step is refused. Any running
			// tween is cancelled first so two moves do not overlap.
			if (newPosition > LimitZPosition - 5) {
				LeanTween.cancel (cameraObject);
				LeanTween.moveZ (cameraObject, newPosition, 0.15f);
			}
			else{
				garageSoundController.PlayClip(1);
			}
		}
		else{
			garageSoundController.PlayClip(1);
		}
	}
	
	public void ButtonPreviousLevel()
	{
		bool doAction = true;
		
		// Refuses at entry 0 and when no level is selected.
		if(lastLevelSelected <= 0)
		{
			doAction = false;
		}
		
		if(doAction)
		{
			float newPosition = (mapMenuController.LevelsScript [lastLevelSelected - 1].transform.position).z + 5;
			LeanTween.cancel (cameraObject);
			LeanTween.moveZ (cameraObject, newPosition, 0.15f);
		}
		else{
			garageSoundController.PlayClip(1);
		}
	}
	
	private void SelectLevel (LevelObject levelScript)
	{
		SetScrollbarPosition ();

		// After the first selection the field holds the spawned instance, so this stops and
		// destroys the previous instance after 2 s and clones it for the new level. Before any
		// selection lastLevelSelectedScript is null, so the prefab asset is never destroyed.
		if (lastLevelSelectedScript != null) {
			ParticleSystem ps = prefabParticlesSelector.GetComponent<ParticleSystem>();
			ps.Stop ();

			Destroy (prefabParticlesSelector, 2);

			lastLevelSelectedScript.UnselectLevel ();
		}

		// Leaderboard entries place the selector at a fixed height of 0.5. Other levels place it
		// 8.5 below their selector transform.
		if (levelScript.levelMode != LevelMode.Leaderboard) {
			prefabParticlesSelector = Instantiate (prefabParticlesSelector, (levelScript.SelectorTransform.position) - new Vector3 (0f, 8.5f, 0f), Quaternion.Euler (new Vector3 (-90f, 0f, 0f))) as GameObject;
		} else {
			Vector3 position = new Vector3(levelScript.SelectorTransform.position.x, 0.5f, levelScript.SelectorTransform.position.z);
			prefabParticlesSelector = Instantiate (prefabParticlesSelector, position, Quaternion.Euler (new Vector3 (-90f, 0f, 0f))) as GameObject;
		}

		lastLevelSelected = levelScript.levelIndex;
		lastLevelSelectedScript = levelScript;
		
		levelScript.SelectLevel ();
		
		mapMenuController.SelectLevel (levelScript);
	}
	
	public void ButtonPlay()
	{
		// With fuel left it hides the banner, consumes fuel and starts the race. With no fuel it
		// opens the fuel video dialog instead.
		if (TimeStampManager.PlayerFuel > 0) {
						pribevoEngine.HideBanner();

						TimeStampManager.ConsumeFuel ();
						garageSoundController.PlayClip (10);
						mapMenuController.StartRace ();
				} else {
						Instantiate(prefabDialogMovieFuel);
				}

	}
	
	public void ButtonLeaderboard()
	{
		garageSoundController.PlayClip (0);

		int id = 0;

		// This is the reverse of the level table in MapMenuController.UpdateLeaderboardScores. Any
		// other level index falls back to leaderboard 0.
		switch(PlayerPrefsManager.PlayerLevelIndex)
		{
		case 6:
			id = 0;
			break;
		case 13:
			id = 1;
			break;
		case 19:
			id = 2;
			break;
		case 27:
			id = 3;
			break;
		case 36:
			id = 4;
			break;
		case 44:
			id = 5;
			break;
		case 54:
			id = 6;
			break;
		case 64:
			id = 7;
			break;
		case 76:
			id = 8;
			break;
		case 87:
			id = 9;
			break;
		case 99:
			id = 10;
			break;
		case 108:
			id = 11;
			break;
		}

		pribevoEngine.ShowLeaderboard (id);
	}
	
	/// <summary>
	/// Escape in Update also calls this, so the device back key returns to MainMenu.
	/// </summary>
	public void ButtonHome()
	{
		pribevoEngine.HideBanner();

		garageSoundController.PlayClip (1);
		Application.LoadLevel ("MainMenu");
	}
}
