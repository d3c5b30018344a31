/*
 * Drives the garage upgrade buttons: it colours each car platform's four part buttons by status,
 * rotates every platform between two orientations, and runs the buy-part panel. SelectedTuningPart
 * stores the chosen part, shows its price, sets enoughMoney from the player's money and previews
 * the upgraded stat on GarageScript's stat graphics. UnselectTuningItem and TurnPlatform clear
 * that state again. Update pulses the buy button's scale while the panel is shown and the part is
 * affordable. Awake caches the components every other method uses, so it must run before any of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;


public class GarageTuningController : MonoBehaviour
{
	/// <summary>
	/// One platform per car, and each needs a TuningButtonsFather; its array index is the _carIndex
	/// that UpdateTuningButtonsStatus receives.
	/// </summary>
	public GameObject[] carPlatformsObject = new GameObject[8];
	public Material tuningButtonsGreen;
	public Material tuningButtonsRed;
	public Material tuningButtonsFull;
	public GameObject buttonBuyPartObject;
	public Color buttonEnableColor;
	public Color buttonDisableColor;

	private Text buttonBuyPartText; 
	public Text ButtonBuyPartText{get{return buttonBuyPartText;} set{buttonBuyPartText = value;}}

	private Button buttonBuyPartButton;
	private RectTransform buttonBuyPartRect;
	private Vector3 buttonBuyPartSize;
	/// <summary>
	/// Direction of the buy button pulse in Update: true grows, false shrinks.
	/// </summary>
	private bool buttonBuyPartIncrement = false;

	/// <summary>
	/// -1 means no part is selected; SelectedTuningPart sets it to the button index and
	/// UnselectTuningItem resets it.
	/// </summary>
	private int tuningButtonIndex = -1;
	private int accelerationPrice;
	public int AccelerationPrice{get{return accelerationPrice;}set{accelerationPrice = value;}}

	private int speedPrice;
	public int SpeedPrice{get{return speedPrice;}set{speedPrice = value;}}

	private int handlingPrice;
	public int HandlingPrice{get{return handlingPrice;}set{handlingPrice = value;}}

	private int nitroPrice;
	public int NitroPrice{get{return nitroPrice;}set{nitroPrice = value;}}

	public GameObject buttonTuningObject;
	private Image buttonTuningImage;
	public Sprite[] buttonTuningSprite = new Sprite[2];

	public int TuningButtonIndex{get{return tuningButtonIndex;} set{tuningButtonIndex = value;}}

	private TuningButtonsFather[] tuningButtonsFather;
	private bool isPaintingSelected = false;
	public bool IsPaintingSelected{get{return isPaintingSelected;}}

	/// <summary>
	/// Recomputed on every SelectedTuningPart; it picks the buy button colour and gates the pulse
	/// in Update.
	/// </summary>
	private bool enoughMoney = false;
	public bool EnoughMoney{get{return enoughMoney;}}

	private GarageScript garageScript;
	private PaintObjectScript paintObjectScript;

	void Awake()
	{
		garageScript = gameObject.GetComponent<GarageScript>();
		// buttonTuningObject needs a child named Image, whose sprite TurnPlatform swaps.
		buttonTuningImage = buttonTuningObject.transform.FindChild("Image").GetComponent<Image>();
		paintObjectScript = gameObject.GetComponent<PaintObjectScript>();

		// Sized to match carPlatformsObject, so index i maps a platform to its button group; a
		// platform without the component leaves a null entry.
		tuningButtonsFather = new TuningButtonsFather[carPlatformsObject.Length];

		for(int i = 0; i < carPlatformsObject.Length; i++)
		{
			tuningButtonsFather[i] = carPlatformsObject[i].GetComponent<TuningButtonsFather>();
		}

		buttonBuyPartText = buttonBuyPartObject.transform.Find("CarPriceBuy").GetComponent<Text>();
		buttonBuyPartButton = buttonBuyPartObject.GetComponent<Button>();
		buttonBuyPartRect = buttonBuyPartObject.GetComponent<RectTransform>();
	}

	void Start () 
	{
		// The buy panel starts hidden and appears only once a part is selected.
		buttonBuyPartObject.SetActive(false);
	}
	
	public void UpdateTuningButtonsStatus(int _carIndex, int _statusAcceleration, int _statusSpeed, int _statusHandling, int _statusNitro)
	{
		// Statuses 0 and 1 count as locked; any other value, such as 2, counts as unlocked.
		bool _isAccelerationLocked;
		if(_statusAcceleration == 0 || _statusAcceleration == 1)
			_isAccelerationLocked = true; else _isAccelerationLocked = false;

		bool _isSpeedLocked;
		if(_statusSpeed == 0 || _statusSpeed == 1)
			_isSpeedLocked = true; else _isSpeedLocked = false;
		
		bool _isHandlingLocked;
		if(_statusHandling == 0 || _statusHandling == 1)
			_isHandlingLocked = true; else _isHandlingLocked = false;

		bool _isNitroLocked;
		if(_statusNitro == 0 || _statusNitro == 1)
			_isNitroLocked = true; else _isNitroLocked = false;

		// The material follows the same status: 0 gives red, 1 green, and anything else the full
		// material. Speed, handling and nitro below repeat this pattern on the same platform.
		if(_statusAcceleration == 0)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isAccelerationLocked,"acceleration", tuningButtonsRed);
		}
		else if(_statusAcceleration == 1)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isAccelerationLocked,"acceleration", tuningButtonsGreen);
		}
		else
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isAccelerationLocked,"acceleration", tuningButtonsFull);
		}

		if(_statusSpeed == 0)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isSpeedLocked,"speed", tuningButtonsRed);
		}
		else if(_statusSpeed == 1)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isSpeedLocked,"speed", tuningButtonsGreen);
		}
		else
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isSpeedLocked,"speed", tuningButtonsFull);
		}

		if(_statusHandling == 0)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isHandlingLocked,"handling", tuningButtonsRed);
		}
		else if(_statusHandling == 1)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isHandlingLocked,"handling", tuningButtonsGreen);
		}
		else
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isHandlingLocked,"handling", tuningButtonsFull);
		}

		if(_statusNitro == 0)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isNitroLocked,"nitro", tuningButtonsRed);
		}
		else if(_statusNitro == 1)
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isNitroLocked,"nitro", tuningButtonsGreen);
		}
		else
		{
			tuningButtonsFather[_carIndex].SetRendererMaterial(_isNitroLocked,"nitro", tuningButtonsFull);
		}
	}

	/// <summary>
	/// Any tuning and colour selection is cleared first, so no buy panel stays open.
	/// isPaintingSelected then toggles. Leaving paint mode turns the toggle button to 180 degrees
	/// about Z and the platforms to Y 0. Entering it turns the button to 0 and the platforms to Y
	/// 180. Each turn takes 0.5 seconds.
	/// </summary>
	public void TurnPlatform()
	{
		UnselectTuningItem();
		paintObjectScript.UnselectColorItem();

		if(isPaintingSelected)
		{
			isPaintingSelected = false;
			// Cancelling first stops a tween left running by a quick earlier toggle from competing
			// with the new one.
			LeanTween.cancel(buttonTuningObject);
			LeanTween.rotate(buttonTuningObject, new Vector3(0f,0f,180f), 0.5f);
			buttonTuningImage.sprite = buttonTuningSprite[1];

			for(int i = 0; i < carPlatformsObject.Length; i++)
			{
				// Same cancel-then-rotate order for every platform, so all of them end at the same
				// angle.
				LeanTween.cancel(carPlatformsObject[i]);
				LeanTween.rotate(carPlatformsObject[i], new Vector3(270f,0f,0f), 0.5f).setEase(LeanTweenType.easeInOutSine);
			}
		}
		else
		{
			isPaintingSelected = true;
			LeanTween.cancel(buttonTuningObject);
			LeanTween.rotate(buttonTuningObject, new Vector3(0f,0f,0f), 0.5f);
			buttonTuningImage.sprite = buttonTuningSprite[0];

			for(int i = 0; i < carPlatformsObject.Length; i++)
			{
				LeanTween.cancel(carPlatformsObject[i]);
				LeanTween.rotate(carPlatformsObject[i], new Vector3(270f,180f,0f), 0.5f).setEase(LeanTweenType.easeInOutSine);
			}
		}
	}

	/// <summary>
	/// Button index mapping: 0 is speed, 1 acceleration, 2 handling (previewed with the armor stat)
	/// and 3 nitro. Any other index keeps the previous price text and leaves enoughMoney false, yet
	/// still opens the panel.
	/// </summary>
	public void SelectedTuningPart(int _buttonIndex)
	{
		tuningButtonIndex = _buttonIndex;
		enoughMoney = false;

		// The scale is reset to 1 so the pulse in Update restarts from its lower bound.
		buttonBuyPartSize = new Vector3(1f,1f,1f);
		buttonBuyPartRect.localScale = buttonBuyPartSize;

		// All four upgrade previews are cleared so that only the selected part shows one.
		garageScript.graphicStats[0].UpdateUpgrade(0);
		garageScript.graphicStats[1].UpdateUpgrade(0);
		garageScript.graphicStats[2].UpdateUpgrade(0);
		garageScript.graphicStats[3].UpdateUpgrade(0);

		switch (_buttonIndex)
		{
		case 0:
			// The format groups thousands with the current culture's separator, so 12500 shows as
			// 12,500 where the separator is a comma. A price of 0 formats as an empty string.
			buttonBuyPartText.text = speedPrice.ToString("###,###,###");
			// Equal money is enough: 500 money buys a part priced 500.
			if(PlayerPrefsManager.PlayerMoney >= speedPrice) enoughMoney = true;

			// The preview is the selected car's current stat plus StatsCars.upgradeValue.
			garageScript.graphicStats[0].UpdateUpgrade(StatsCars.GetCarSpeed(garageScript.CarSelected) + StatsCars.upgradeValue);
			break;
		case 1:
			buttonBuyPartText.text = accelerationPrice.ToString("###,###,###");
			if(PlayerPrefsManager.PlayerMoney >= accelerationPrice) enoughMoney = true;

			garageScript.graphicStats[1].UpdateUpgrade(StatsCars.GetCarAcceleration(garageScript.CarSelected) + StatsCars.upgradeValue);
			break;
		case 2:
			buttonBuyPartText.text = handlingPrice.ToString("###,###,###");
			if(PlayerPrefsManager.PlayerMoney >= handlingPrice) enoughMoney = true;
			
			garageScript.graphicStats[2].UpdateUpgrade(StatsCars.GetCarArmor(garageScript.CarSelected) + StatsCars.upgradeValue);
			break;
		case 3:
			buttonBuyPartText.text = nitroPrice.ToString("###,###,###");
			if(PlayerPrefsManager.PlayerMoney >= nitroPrice) enoughMoney = true;
			
			garageScript.graphicStats[3].UpdateUpgrade(StatsCars.GetCarNitro(garageScript.CarSelected) + StatsCars.upgradeValue);
			break;
		}

		if(enoughMoney)
		{
			buttonBuyPartButton.image.color = buttonEnableColor;
		}
		else
		{
			buttonBuyPartButton.image.color = buttonDisableColor;
		}

		buttonBuyPartObject.SetActive(true);
	}

	/// <summary>
	/// The tuning toggle is shown only while the selected car is bought.
	/// </summary>
	public void ShowTuningButton(bool _isCarBought)
	{
		buttonTuningObject.SetActive(_isCarBought);
	}

	/// <summary>
	/// Resets the selection, the preview bars and the buy panel, then has every platform's button
	/// group drop its selected child, not just the current car's.
	/// </summary>
	public void UnselectTuningItem()
	{
		tuningButtonIndex = -1;

		garageScript.graphicStats[0].UpdateUpgrade(0);
		garageScript.graphicStats[1].UpdateUpgrade(0);
		garageScript.graphicStats[2].UpdateUpgrade(0);
		garageScript.graphicStats[3].UpdateUpgrade(0);

		buttonBuyPartObject.SetActive(false);

		for(int i = 0; i < tuningButtonsFather.Length; i++)
		{
			tuningButtonsFather[i].CancelSelectedChild();
		}
	}

	/// <summary>
	/// Pulses the buy button between scale 1 and about 1.05 at 0.1 per second. Starting from 1.0 it
	/// takes about 0.5 seconds to reach 1.05, then shrinks back. The direction flips only at the
	/// bounds, so the scale can pass them by one frame's step.
	/// </summary>
	public void Update()
	{
		if(buttonBuyPartObject.activeSelf && enoughMoney)
		{
			// The scale is read from the cached buttonBuyPartSize rather than the rect, so the
			// reset in SelectedTuningPart restarts the pulse.
			float testValue = buttonBuyPartSize.x;
			
			if(testValue >= 1.05f)
			{
				buttonBuyPartIncrement = false;
			}
			else if(testValue <= 1f)
			{
				buttonBuyPartIncrement = true;
			}
			
			if(buttonBuyPartIncrement)
			{
				testValue += 0.1f * Time.deltaTime;
			}
			else
			{
				testValue -= 0.1f * Time.deltaTime;
			}
			
			buttonBuyPartSize = new Vector3(testValue, testValue, testValue);
			buttonBuyPartRect.localScale = buttonBuyPartSize;
		}
	}
}
