using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one icon per fuel unit. Fuel beyond fuelArray's length is not drawn.
/// </summary>
public class CanvasFuelBehaviour : MonoBehaviour {

	// MARK: - Static Variables
	public static bool IsOpen;
	
	// MARK: - Changeable Variables
	public GameObject prefabCanvasVideoForFuel;
	public Text fuelTimeLeft;
	public GameObject[] fuelArray = new GameObject[TimeStampManager.FuelMax];
	public Button buttonGas;

	//Private Variables
	private int lastUpdateFuel;
	private PribevoEngine pribevoEngine;

	//--------------------------------------------------------------------------
	// Unity Methods

	// Use this for initialization
	void Awake()
	{
		pribevoEngine = GameObject.Find ("PribevoEngine").GetComponent<PribevoEngine> ();
	}

	void Start ()
	{
		IsOpen = true;
		UpdateFuelImages ();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		//Check for new time
		fuelTimeLeft.text = TimeStampManager.RetrieveTimeFuel ();
		//And check for fuel amount
		if (lastUpdateFuel != TimeStampManager.PlayerFuel) {
			// Icons are rebuilt only when the fuel count changes, such as from a refill or a video
			// reward.
			UpdateFuelImages ();
		}
	}

	//--------------------------------------------------------------------------
	// Class Methods

	// Other
	public void ButtonCloseWindow()
	{
		IsOpen = false;
		Destroy (gameObject);
	}

	public void ButtonFreeGas()
	{
		// Opens the video dialog on top of this panel, and this panel stays open.
		Instantiate (prefabCanvasVideoForFuel);
	}

	//--------------------------------------------------------------------------
	// Assisting Methods

	private void UpdateFuelImages()
	{
		lastUpdateFuel = TimeStampManager.PlayerFuel;
		for (int i = 0; i < fuelArray.Length; i++) {
			// Icons 0 to fuel-1 are lit, e.g. 3 fuel lights the first three icons.
			if (i < lastUpdateFuel) {
				fuelArray [i].SetActive (true);
			} else {
				fuelArray [i].SetActive (false);
			}
		}

		// Free gas is offered only while fuel is below FuelMax.
		if (TimeStampManager.PlayerFuel < TimeStampManager.FuelMax) {
			buttonGas.interactable = true;
		}else {
			buttonGas.interactable = false;
		}
	}
}
