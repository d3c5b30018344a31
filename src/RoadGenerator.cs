/*
 * Keeps two road blocks leapfrogging ahead of the player and puts a themed decoration prefab on
 * each. Awake turns the scene transition options' theme list into a list of decoration prefabs,
 * and Start decorates both roads where they stand in the scene. After that, trigger colliders
 * report road indices through CheckCreateDecoration, which moves the road the player has passed
 * ahead of the other one and gives it a fresh decoration. Leaderboard mode picks decorations at
 * random from the list, and other modes take them in list order. DestroyWorld removes the two
 * current decorations.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadGenerator : MonoBehaviour
{
	#region VARIABLES
	public GameObject firstRoadBlock;
	public GameObject secondRoadBlock;

	private Transform firstRoadTransform;
	private Transform secondRoadTransform;
	private GameObject firstRoadDecoration;
	private GameObject secondRoadDecoration;
	private SceneTransitionOptions sceneTransitionOptions;
	private int scenarioBlocksIndex;
	/// <summary>
	/// Holds one prefab per levelTheme entry, in the same order, because every switch case adds
	/// exactly one element.
	/// </summary>
	private List<GameObject> scenarioBlocks = new List<GameObject> ();
	/// <summary>
	/// Toggles between 0 and 1 on each accepted report.
	/// </summary>
	private int roadBlockExpected; // the road that will have to create its decoration when collided. (only one will create, allways the one who is not behind the player)
	#endregion

	#region MONOBEHAVIOUR METHODS
	void Awake ()
	{
		// Awake depends on an object with exactly this name, carrying SceneTransitionOptions,
		// being present when this scene loads.
		sceneTransitionOptions = GameObject.Find ("GarageToRaceObject").GetComponent<SceneTransitionOptions> ();
		firstRoadTransform = firstRoadBlock.GetComponent<Transform> ();
		secondRoadTransform = secondRoadBlock.GetComponent<Transform> ();

		for (int i = 0; i < sceneTransitionOptions.levelTheme.Length; i++) {
			GameObject themeObject;

			switch (sceneTransitionOptions.levelTheme [i]) {
			case LevelTheme.Bridge:
				themeObject = Resources.Load ("Scenarios/Decoration_Bridge") as GameObject;
				break;
			case LevelTheme.Bridge_Desert:
				themeObject = Resources.Load ("Scenarios/Decoration_Bridge_Desert") as GameObject;
				break;
			case LevelTheme.Tunnel:
				themeObject = Resources.Load ("Scenarios/Decoration_Tunnel") as GameObject;
				break;
			case LevelTheme.City_0:
				// Any daytime other than Day, Cloudy included, selects the night city variant;
				// bridge, tunnel, country and desert themes use one prefab for every daytime.
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_0") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_0") as GameObject;
				}
				break;
			case LevelTheme.City_1:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_1") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_1") as GameObject;
				}
				break;
			case LevelTheme.City_2:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_2") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_2") as GameObject;
				}
				break;
			case LevelTheme.City_3:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_3") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_3") as GameObject;
				}
				break;
			case LevelTheme.City_4:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_4") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_4") as GameObject;
				}
				break;
			case LevelTheme.City_0_I:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_0_Inverted") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_0_Inverted") as GameObject;
				}
				break;
			case LevelTheme.City_1_I:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_1_Inverted") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_1_Inverted") as GameObject;
				}
				break;
			case LevelTheme.City_2_I:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_2_Inverted") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_2_Inverted") as GameObject;
				}
				break;
			case LevelTheme.City_3_I:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_3_Inverted") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_3_Inverted") as GameObject;
				}
				break;
			case LevelTheme.City_4_I:
				if (sceneTransitionOptions.levelDayTime == LevelDayTime.Day) {
					themeObject = Resources.Load ("Scenarios/Decoration_City_4_Inverted") as GameObject;
				} else {
					themeObject = Resources.Load ("Scenarios/Decoration_City_Night_4_Inverted") as GameObject;
				}
				break;
			case LevelTheme.Country_0:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_0") as GameObject;
				break;
			case LevelTheme.Country_1:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_1") as GameObject;
				break;
			case LevelTheme.Country_2:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_2") as GameObject;
				break;
			case LevelTheme.Country_3:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_3") as GameObject;
				break;
			case LevelTheme.Country_4:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_4") as GameObject;
				break;
			case LevelTheme.Country_0_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_0_Inverted") as GameObject;
				break;
			case LevelTheme.Country_1_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_1_Inverted") as GameObject;
				break;
			case LevelTheme.Country_2_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_2_Inverted") as GameObject;
				break;
			case LevelTheme.Country_3_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_3_Inverted") as GameObject;
				break;
			case LevelTheme.Country_4_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Country_4_Inverted") as GameObject;
				break;
			case LevelTheme.Desert_0:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_0") as GameObject;
				break;
			case LevelTheme.Desert_1:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_1") as GameObject;
				break;
			case LevelTheme.Desert_2:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_2") as GameObject;
				break;
			case LevelTheme.Desert_3:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_3") as GameObject;
				break;
			case LevelTheme.Desert_4:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_4") as GameObject;
				break;
			case LevelTheme.Desert_0_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_0_Inverted") as GameObject;
				break;
			case LevelTheme.Desert_1_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_1_Inverted") as GameObject;
				break;
			case LevelTheme.Desert_2_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_2_Inverted") as GameObject;
				break;
			case LevelTheme.Desert_3_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_3_Inverted") as GameObject;
				break;
			case LevelTheme.Desert_4_I:
				themeObject = Resources.Load ("Scenarios/Decoration_Desert_4_Inverted") as GameObject;
				break;
			default:
				themeObject = Resources.Load ("IMPOSSIBLE TO LOAD, THIS IS AN ERROR") as GameObject;	
				break;
			}

			// Added unconditionally, so list index i always corresponds to levelTheme[i].
			scenarioBlocks.Add (themeObject);
		}
	}

	void Start ()
	{
		// Ordered mode reads blocks from index 0; the two calls below leave it at 2.
		scenarioBlocksIndex = 0; // reset index to corresponding array place

		if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard) {
			// With firstTime true, decorations go at the roads' current scene positions and
			// nothing is moved or destroyed.
			CreateRandomDecoration (true, 0);
			CreateRandomDecoration (true, 1);
		} else {
			CreateOrderedDecoration (true, 0);
			CreateOrderedDecoration (true, 1);
		}

		roadBlockExpected = 1; // greater road (first road) will create the decoration when the player hits the collider
	}

	/// <summary>
	/// Called by each road's trigger with that road's index. Trace from Start: expected is 1; the
	/// player enters road 1's trigger, expected flips to 0, and road 0, the one just passed, is
	/// moved 2791.69 ahead of road 1 and redecorated. The next accepted report must then come from
	/// road 0, which in turn sends road 1 ahead. Repeated or out-of-turn reports do nothing.
	/// </summary>
	public void CheckCreateDecoration (int roadBlockIndex)
	{
		if (roadBlockIndex == roadBlockExpected) { // conditional to make sure only ont road object creates its decoration, and always the bottom one

			// switch road expected order for next time

			if (roadBlockExpected == 0) {
				roadBlockExpected = 1;
			} else {
				roadBlockExpected = 0;
			}

			if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard) {
				// Passes the flipped value, so the road rebuilt is the one other than the
				// reporter.
				CreateRandomDecoration (false, roadBlockExpected);
			} else {
				CreateOrderedDecoration (false, roadBlockExpected);
			}
		}
	}

	/// <summary>
	/// The parameter hides the field of the same name; it selects the road to rebuild, 0 for the
	/// first and 1 for the second.
	/// </summary>
	private void CreateOrderedDecoration (bool firstTime, int roadBlockExpected)
	{
		// The old decoration is destroyed before the new one is created, so each road carries at
		// most one.
		if (!firstTime) { // destroy road that is behind
			if (roadBlockExpected == 0) {
				Destroy (firstRoadDecoration);
			} else {
				Destroy (secondRoadDecoration);
			}
		}

		// create decoration block depending on the next road to be created

		if (roadBlockExpected == 0) {
			if (!firstTime) {
				// x and y are reset to 0 and z is taken from the other road, not from this road's
				// old position, so the two blocks stay 2791.69 apart along z.
				firstRoadTransform.position = new Vector3 (0, 0, secondRoadTransform.position.z + 2791.69f); // move target road
			}
			// The decoration takes the road's new position but the prefab's own rotation.
			firstRoadDecoration = Instantiate (scenarioBlocks [scenarioBlocksIndex], firstRoadTransform.position, scenarioBlocks [scenarioBlocksIndex].transform.rotation) as GameObject;
		} else {
			if (!firstTime) {
				secondRoadTransform.position = new Vector3 (0, 0, firstRoadTransform.position.z + 2791.69f); // move target road 
			}
			secondRoadDecoration = Instantiate (scenarioBlocks [scenarioBlocksIndex], secondRoadTransform.position, scenarioBlocks [scenarioBlocksIndex].transform.rotation) as GameObject;
		}

		// Advances once per call and is reset only in Start, so the Nth decoration created uses
		// levelTheme entry N-1.
		scenarioBlocksIndex++;
	}

	private void CreateRandomDecoration (bool firstTime, int roadBlockExpected)
	{
		if (!firstTime) { // destroy road that is behind
			if (roadBlockExpected == 0) {
				Destroy (firstRoadDecoration);
			} else {
				Destroy (secondRoadDecoration);
			}
		}

		// Integer Random.Range excludes its upper bound, giving an index from 0 to Count - 1; the
		// same theme can come up several times in a row.
		int randomizedScenario = Random.Range (0, scenarioBlocks.Count);

		// create decoration block depending on the next road to be created

		if (roadBlockExpected == 0) {
			if (!firstTime) {
				firstRoadTransform.position = new Vector3 (0, 0, secondRoadTransform.position.z + 2791.69f); // move target road
			}
			firstRoadDecoration = Instantiate (scenarioBlocks [randomizedScenario], firstRoadTransform.position, scenarioBlocks [randomizedScenario].transform.rotation) as GameObject;
		} else {
			if (!firstTime) {
				secondRoadTransform.position = new Vector3 (0, 0, firstRoadTransform.position.z + 2791.69f); // move target road 
			}
			secondRoadDecoration = Instantiate (scenarioBlocks [randomizedScenario], secondRoadTransform.position, scenarioBlocks [randomizedScenario].transform.rotation) as GameObject;
		}
	}

	/// <summary>
	/// Only the decoration instances are destroyed, while the road blocks and the prefab list
	/// remain; the null checks skip a road that has no decoration.
	/// </summary>
	public void DestroyWorld ()
	{
		if (firstRoadDecoration != null) {
			Destroy (firstRoadDecoration);
		}
		if (secondRoadDecoration != null) {
			Destroy (secondRoadDecoration);
		}
	}
	#endregion
}
