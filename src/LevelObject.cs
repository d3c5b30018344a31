/*
 * Builds a level's marker on the level-select map. Awake replaces the child named LevelSelector
 * with a prefab chosen by levelMode, placed at the child's position, and lights its star meshes
 * from the player's saved star count for levelIndex. SelectLevel and UnselectLevel then enlarge
 * and spin the marker, or shrink and turn it back, and HideLevel switches off its renderers.
 * Leaderboard markers get no MainMesh or stars, so these methods only cancel tweens for them and
 * skip their renderers.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour 
{
	public GameObject prefabRace;
	public GameObject prefabTimeTrial;
	public GameObject prefabBoss;
	public GameObject prefabLeaderboard;
	public Material enabledMaterial;
	public Material disabledMaterial;
	public int levelIndex;
	public LevelMode levelMode;
	public LevelDayTime levelDayTime;
	public LevelWeather levelWeather;
	public LevelTheme[] levelTheme = new LevelTheme[4];
	public LevelTrafficWay levelTrafficWay;
	public LevelDifficulty levelDifficulty;
	public int[] enemyCarModel = new int[4];
	public int[] enemyCarColor = new int[4];
	public float enemyCarDifficulty;
	public float enemyCarNitroDelay;
	public int levelTraffic;
	public int levelReward;
	public int levelTime;
	public int levelStarsLocked;

	/// <summary>
	/// Position and scale are copied from the LevelSelector child before it is destroyed;
	/// SelectLevel and UnselectLevel reuse that scale.
	/// </summary>
	private Vector3 initialPositionSelector;
	private Vector3 initialScaleSelector;
	/// <summary>
	/// Every spawned marker gets this -90 degree Y rotation instead of the child's rotation.
	/// </summary>
	private Vector3 initialRotationSelector = new Vector3(0f,-90f,0f);
	private Vector3 initialRotationMainSelector;
	
	private Transform myTransform;
	private Transform selectorTransform;
	private Transform selectorMainTransform;
	public Transform SelectorMainTransform{get{return selectorMainTransform;}set{selectorMainTransform = value;}}
	public Transform SelectorTransform{get{return selectorTransform;}set{selectorTransform = value;}}

	private Renderer mainRenderer;
	private Renderer myRenderer0;
	private Renderer myRenderer1;
	private Renderer myRenderer2;

	void Awake()
	{
		myTransform = gameObject.GetComponent<Transform>();
		selectorTransform = myTransform.Find("LevelSelector").GetComponent<Transform>();
		initialPositionSelector = selectorTransform.position;
		initialScaleSelector = selectorTransform.localScale;

		// Unity defers Destroy to the end of the frame, and the values needed from the child were
		// already read above.
		Destroy(selectorTransform.gameObject);
		GameObject _instantiateObject = null;

		switch(levelMode)
		{
		case LevelMode.Race:
			_instantiateObject = Instantiate(prefabRace, initialPositionSelector, Quaternion.Euler(initialRotationSelector)) as GameObject;
			break;
		case LevelMode.TimeTrial:
			_instantiateObject = Instantiate(prefabTimeTrial, initialPositionSelector, Quaternion.Euler(initialRotationSelector)) as GameObject;
			break;
		case LevelMode.Boss:
			_instantiateObject = Instantiate(prefabBoss, initialPositionSelector, Quaternion.Euler(initialRotationSelector)) as GameObject;
			break;
		case LevelMode.Leaderboard:
			_instantiateObject = Instantiate(prefabLeaderboard, initialPositionSelector, Quaternion.Euler(initialRotationSelector)) as GameObject;
			break;
		}
		
		// Leaderboard prefabs are not searched for MainMesh, so mainRenderer stays null for them
		// and HideLevel skips it.
		if(levelMode != LevelMode.Leaderboard)
		{
			mainRenderer = _instantiateObject.transform.FindChild("MainMesh").GetComponent<Renderer>();
		}

		if(levelMode == LevelMode.Race || levelMode == LevelMode.TimeTrial)
		{
			myRenderer0 = _instantiateObject.transform.FindChild("Star0").GetComponent<Renderer>();
			myRenderer1 = _instantiateObject.transform.FindChild("Star1").GetComponent<Renderer>();
			myRenderer2 = _instantiateObject.transform.FindChild("Star2").GetComponent<Renderer>();

			// Stars light in order: a saved count of 2 enables Star0 and Star1 and disables Star2.
			// A count of 0 or less disables all three, and 3 or more enables all three.
			if(PlayerPrefsManager.LevelStars[levelIndex] > 0)
			{
				myRenderer0.sharedMaterial = enabledMaterial;

				if(PlayerPrefsManager.LevelStars[levelIndex] > 1)
				{
					myRenderer1.sharedMaterial = enabledMaterial;
					
					if(PlayerPrefsManager.LevelStars[levelIndex] > 2)
					{
						myRenderer2.sharedMaterial = enabledMaterial;
					}
					else
					{
						myRenderer2.sharedMaterial = disabledMaterial;
					}
				}
				else
				{
					myRenderer1.sharedMaterial = disabledMaterial;
					myRenderer2.sharedMaterial = disabledMaterial;
				}
			}
			else
			{
				myRenderer0.sharedMaterial = disabledMaterial;
				myRenderer1.sharedMaterial = disabledMaterial;
				myRenderer2.sharedMaterial = disabledMaterial;
			}
		}
		else if(levelMode == LevelMode.Boss)
		{
			myRenderer0 = _instantiateObject.transform.FindChild("Star0").GetComponent<Renderer>();
			
			if(PlayerPrefsManager.LevelStars[levelIndex] > 0)
			{
				myRenderer0.sharedMaterial = enabledMaterial;
			}
			else
			{
				myRenderer0.sharedMaterial = disabledMaterial;
			}
		}

		// From here on selectorTransform points at the spawned marker rather than the destroyed
		// child; the property and the animations use it.
		selectorTransform = _instantiateObject.GetComponent<Transform>();
		
		if(levelMode != LevelMode.Leaderboard)
		{
			SelectorMainTransform = selectorTransform.Find("MainMesh");
			// The MainMesh rotation at spawn is kept so UnselectLevel can turn it back after the
			// spin.
			initialRotationMainSelector = SelectorMainTransform.rotation.eulerAngles;
		}
	}

	/// <summary>
	/// Grows the marker to 1.6 times its initial scale over 0.3 seconds and loops MainMesh through
	/// one full turn about the up axis every 2 seconds. Earlier tweens are cancelled first.
	/// </summary>
	public void SelectLevel()
	{
		LeanTween.cancel(selectorTransform.gameObject);

		if(levelMode != LevelMode.Leaderboard)
		{
			LeanTween.cancel(SelectorMainTransform.gameObject);
			LeanTween.scale(selectorTransform.gameObject, initialScaleSelector * 1.6f, 0.3f);
			LeanTween.rotateAround(SelectorMainTransform.gameObject, Vector3.up, 360, 2f).setLoopClamp();
		}
	}

	/// <summary>
	/// Undoes SelectLevel: it stops the spin, scales back over 0.3 seconds and turns MainMesh back
	/// to its spawn angle over 0.4 seconds.
	/// </summary>
	public void UnselectLevel()
	{
		LeanTween.cancel(selectorTransform.gameObject);
		
		if(levelMode != LevelMode.Leaderboard)
		{
			LeanTween.cancel(SelectorMainTransform.gameObject);
			LeanTween.scale(selectorTransform.gameObject, initialScaleSelector, 0.3f);
			LeanTween.rotate(SelectorMainTransform.gameObject, initialRotationMainSelector, 0.4f);
		}
	}

	/// <summary>
	/// Each renderer is null-checked because Leaderboard markers have none and Boss markers only
	/// have MainMesh and Star0.
	/// </summary>
	public void HideLevel()
	{
		if(mainRenderer != null)
		{
			mainRenderer.enabled = false;
		}
		
		if(myRenderer0 != null)
		{
			myRenderer0.enabled = false;
		}
		
		if(myRenderer1 != null)
		{
			myRenderer1.enabled = false;
		}
		
		if(myRenderer2 != null)
		{
			myRenderer2.enabled = false;
		}
	}
}
