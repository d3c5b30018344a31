using UnityEngine;

/// <summary>
/// Trigger on a road block that reports its roadIndex (0 or 1, matching RoadGenerator) when the
/// player enters it.
/// </summary>
public class RoadGeneratorCollider : MonoBehaviour
{
	#region VARIABLES
	public int roadIndex;
	public RoadGenerator roadGenerator;
	#endregion

	#region MONOBEHAVIOUR METHODS
	// Use this for initialization
	void Start ()
	{
		
	}

	void OnTriggerEnter(Collider inc){
		// Only objects tagged Player advance the road. Traffic and AI cars pass through without
		// triggering it.
		if (inc.tag == "Player") { // just to make sure it will only work for the player car actually
			roadGenerator.CheckCreateDecoration (roadIndex);
		}
	}
	#endregion
}
