/*
 * Holds the prefabs PribevoEngine instantiates for its windows and EventSystem.
 */
using UnityEngine;

public class PribevoEngineComplement : MonoBehaviour {

	public GameObject prefabOfferWall;
	public GameObject prefabRateWindow;
	public GameObject prefabLikeWindow;
	public GameObject prefabEventSystem;
}
