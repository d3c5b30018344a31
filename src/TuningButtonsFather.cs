/*
 * Coordinates the four tuning buttons. Awake caches their TuningButtons components in a fixed
 * order: speed, acceleration, handling, nitro. The class toggles which button is selected and
 * places a selector object over it. It also lets callers set a button's enabled state and material
 * by property name. GarageTuningController, found on "GarageManager", holds the selected index
 * that decides between selecting and deselecting.
 */
using UnityEngine;

public class TuningButtonsFather : MonoBehaviour {

	public GameObject selectorPrefab;

	public GameObject buttonMaxSpeed;
	public GameObject buttonAcceleration;
	public GameObject buttonHandling;
	public GameObject buttonNitro;

	private TuningButtons[] tuningButtons = new TuningButtons[4];

	private GameObject spawnedSelector;
	private GarageTuningController garageTunningController;
	private GarageSoundController garageSoundController;
	// Use this for initialization
	void Awake () {
		garageTunningController = GameObject.Find("GarageManager").GetComponent<GarageTuningController>();	
		garageSoundController = GameObject.Find("SoundController").GetComponent<GarageSoundController>();

		tuningButtons[0] = buttonMaxSpeed.GetComponent<TuningButtons>();
		tuningButtons[1] = buttonAcceleration.GetComponent<TuningButtons>();
		tuningButtons[2] = buttonHandling.GetComponent<TuningButtons>();
		tuningButtons[3] = buttonNitro.GetComponent<TuningButtons>();
	}

	public void CancelSelectedChild () {
		if ( spawnedSelector != null ) {
			Destroy(spawnedSelector);
		}
	}

	public void SelectedButton (int _buttonIndex, Vector3 _buttonPosition) {
		// The previous selector is always removed first, so at most one exists at a time.
		CancelSelectedChild();

		// Clicking the already selected button unselects it; any other index spawns a selector
		// 0.045 units above the collider center and selects that part.
		if ( garageTunningController.TuningButtonIndex != _buttonIndex ) {
			spawnedSelector = Instantiate(selectorPrefab, _buttonPosition+new Vector3(0.0f,0.045f,0.0f), selectorPrefab.transform.rotation) as GameObject;
			garageTunningController.SelectedTuningPart(_buttonIndex);
		} else {
			garageTunningController.UnselectTuningItem();
		}

		garageSoundController.PlayClip(9);
	}

	public void SetRendererMaterial (bool _isEnable, string _property, Material _materialToSet) {
		// Property names other than these four are ignored and change nothing.
		switch ( _property ) {
			case "speed":
				tuningButtons[0].IsEnabled = _isEnable;
				tuningButtons[0].MyRenderer.sharedMaterial = _materialToSet;
				break;
			case "acceleration":
				tuningButtons[1].IsEnabled = _isEnable;
				tuningButtons[1].MyRenderer.sharedMaterial = _materialToSet;
				break;
			case "handling":
				tuningButtons[2].IsEnabled = _isEnable;
				tuningButtons[2].MyRenderer.sharedMaterial = _materialToSet;
				break;
			case "nitro":
				tuningButtons[3].IsEnabled = _isEnable;
				tuningButtons[3].MyRenderer.sharedMaterial = _materialToSet;
				break;				
		}
	}
}
