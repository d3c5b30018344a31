/*
 * Handles the garage paint colours. Awake caches each car's body material from GarageScript's car
 * cylinders and sets every colour button's lock from saved prefs. SelectColor either toggles a buy
 * panel for a locked colour or applies an unlocked colour's main and reflection values to the
 * selected car's material and records the index in StatsCars. LoadPrefsColor reapplies every saved
 * colour, and Update pulses the buy button while it is shown and affordable. colorSelected is -1
 * whenever no locked colour is waiting to be bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaintObjectScript : MonoBehaviour 
{
	/// <summary>
	/// Both colour arrays share the colour index, so index n pairs main colour n with reflection
	/// colour n.
	/// </summary>
	public Color[] carColorMain = new Color[10];
	public Color[] carColorReflection = new Color[6];

	/// <summary>
	/// Each entry is a car's shared body material, so changing it recolours every renderer that
	/// uses that material.
	/// </summary>
	private Material[] carMaterials;
	public Material[] CarMaterials{get{return carMaterials;}}

	private int colorSelected = -1;
	public int ColorSelected{get{return colorSelected;}}

	/// <summary>
	/// One group of colour buttons per car; UpdateLocks walks all groups in step by colour index.
	/// </summary>
	public ColorButtons[] carColorLocked_0 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_1 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_2 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_3 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_4 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_5 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_6 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_7 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_8 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_9 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_10 = new ColorButtons[10];
	public ColorButtons[] carColorLocked_11 = new ColorButtons[10];

	public Color buttonEnableColor;
	public Color buttonDisableColor;
	public GameObject buttonColorBuy;
	private Button buttonColorBuyButton;
	private RectTransform buttonColorBuyRect;
	private Vector3 buttonColorBuySize;
	private bool buttonColorBuyIncrement = false;

	private bool enoughMoney = false;
	
	private GarageScript garageScript;
	private GarageSoundController garageSoundController;

	void Awake()
	{
		// Both components are found by GameObject name, so objects named GarageManager and
		// SoundController must be in the scene.
		garageScript = GameObject.Find("GarageManager").GetComponent<GarageScript>();
		garageSoundController = GameObject.Find("SoundController").GetComponent<GarageSoundController>();

		buttonColorBuyButton = buttonColorBuy.GetComponent<Button>();
		buttonColorBuyRect = buttonColorBuy.GetComponent<RectTransform>();

		carMaterials = new Material[garageScript.carCylinders.Length];

		// Searches each cylinder for a CarModel child and then a CarBody under it. A cylinder
		// without them leaves a null material at that index.
		for(int i = 0; i < carMaterials.Length; i++)
		{
			foreach(Transform _carObject in garageScript.carCylinders[i].transform)
			{
				if(_carObject.name == "CarModel")
				{
					foreach(Transform _carObjectB in _carObject.transform)
					{
						if(_carObjectB.name == "CarBody")
						{
							carMaterials[i] = _carObjectB.gameObject.GetComponent<Renderer>().sharedMaterial;
							// Only the first CarBody under the first CarModel is used.
							break;
						}
					}
					break;
				}
			}
		}
		
		// Locks are set in Awake so the buttons show their state before Start runs.
		UpdateLocks();
	}

	void Start()
	{
		buttonColorBuy.SetActive(false);
	}

	public void Update()
	{
		if(buttonColorBuy.activeSelf && enoughMoney)
		{
			float testValue = buttonColorBuySize.x;
			
			// This is the same pulse as the tuning buy button: the scale grows at 0.1 per second
			// to about 1.05, then falls back to 1.
			if(testValue >= 1.05f)
			{
				buttonColorBuyIncrement = false;
			}
			else if(testValue <= 1f)
			{
				buttonColorBuyIncrement = true;
			}
			
			if(buttonColorBuyIncrement)
			{
				testValue += 0.1f * Time.deltaTime;
			}
			else
			{
				testValue -= 0.1f * Time.deltaTime;
			}
			
			buttonColorBuySize = new Vector3(testValue, testValue, testValue);
			buttonColorBuyRect.localScale = buttonColorBuySize;
		}
	}

	/// <summary>
	/// Colours 0, 1 and 2 are unlocked for every car; higher indices take their lock from the saved
	/// per-car arrays. The loop length comes from carColorLocked_0, so every other group must be at
	/// least that long.
	/// </summary>
	public void UpdateLocks()
	{
		for(int i = 0; i < carColorLocked_0.Length; i++)
		{
			if(i == 0 || i == 1 || i == 2)
			{
				carColorLocked_0[i].IsLocked = false;
				carColorLocked_1[i].IsLocked = false;
				carColorLocked_2[i].IsLocked = false;
				carColorLocked_3[i].IsLocked = false;
				carColorLocked_4[i].IsLocked = false;
				carColorLocked_5[i].IsLocked = false;
				carColorLocked_6[i].IsLocked = false;
				carColorLocked_7[i].IsLocked = false;
				carColorLocked_8[i].IsLocked = false;
				carColorLocked_9[i].IsLocked = false;
				carColorLocked_10[i].IsLocked = false;
				carColorLocked_11[i].IsLocked = false;
			}
			else
			{
				carColorLocked_0[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_0[i];
				carColorLocked_1[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_1[i];
				carColorLocked_2[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_2[i];
				carColorLocked_3[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_3[i];
				carColorLocked_4[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_4[i];
				carColorLocked_5[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_5[i];
				carColorLocked_6[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_6[i];
				carColorLocked_7[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_7[i];
				carColorLocked_8[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_8[i];
				carColorLocked_9[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_9[i];
				carColorLocked_10[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_10[i];
				carColorLocked_11[i].IsLocked = PlayerPrefsManager.PlayerColorLocked_11[i];
			}

			// Each button's UpdateLock runs after its IsLocked has been set for this colour index.
			carColorLocked_0[i].UpdateLock();
			carColorLocked_1[i].UpdateLock();
			carColorLocked_2[i].UpdateLock();
			carColorLocked_3[i].UpdateLock();
			carColorLocked_4[i].UpdateLock();
			carColorLocked_5[i].UpdateLock();
			carColorLocked_6[i].UpdateLock();
			carColorLocked_7[i].UpdateLock();
			carColorLocked_8[i].UpdateLock();
			carColorLocked_9[i].UpdateLock();
			carColorLocked_10[i].UpdateLock();
			carColorLocked_11[i].UpdateLock();
		}
	}

	/// <summary>
	/// Does nothing unless the selected car is bought. A locked colour toggles the buy panel:
	/// picking the same one twice closes it, and a new one opens it. An unlocked colour is applied
	/// at once, followed by a call to PlayerPrefsManager.BoughtSomething.
	/// </summary>
	public void SelectColor(int _buttonSelected, bool _isLocked)
	{
		if(StatsCars.GetCarBought(garageScript.CarSelected) == true)
		{
			if(_isLocked == true)
			{
				// The scale is reset to 1 so the pulse restarts from its lower bound.
				buttonColorBuySize = new Vector3(1f,1f,1f);
				buttonColorBuyRect.localScale = buttonColorBuySize;

				if(colorSelected == _buttonSelected)
				{
					UnselectColorItem();
				}
				else
				{
					colorSelected = _buttonSelected;

					enoughMoney = false;
					// Every colour costs a flat 100 here, so a player with exactly 100 can afford
					// it.
					if(PlayerPrefsManager.PlayerMoney >= 100f) enoughMoney = true;

					if(enoughMoney)
					{
						buttonColorBuyButton.image.color = buttonEnableColor;
					}
					else
					{
						buttonColorBuyButton.image.color = buttonDisableColor;
					}

					buttonColorBuy.SetActive(true);
				}

				// Clip 9 plays both when the panel opens and when it closes; clip 3 below marks an
				// applied colour.
				garageSoundController.PlayClip(9);
			}
			else
			{
				garageSoundController.PlayClip(3);
				UnselectColorItem();
				// Writes the _Color and _ReflectColor shader properties on the car's shared body
				// material, then stores the chosen index in StatsCars.PlayerCarColor.
				carMaterials[garageScript.CarSelected].SetColor("_Color", carColorMain[_buttonSelected]);
				carMaterials[garageScript.CarSelected].SetColor("_ReflectColor", carColorReflection[_buttonSelected]);
				StatsCars.PlayerCarColor[garageScript.CarSelected] = _buttonSelected;
				PlayerPrefsManager.BoughtSomething();
			}
		}
	}

	/// <summary>
	/// TurnPlatform also calls this, so switching between tuning and paint closes the colour panel.
	/// </summary>
	public void UnselectColorItem()
	{
		colorSelected = -1;
		buttonColorBuy.SetActive(false);
	}

	/// <summary>
	/// Reapplies each car's saved colour index. carMaterials must have at least as many entries as
	/// StatsCars.PlayerCarColor: 12 saved colours need 12 cylinders.
	/// </summary>
	public void LoadPrefsColor()
	{
		for(int i = 0; i < StatsCars.PlayerCarColor.Length; i++)
		{
			carMaterials[i].SetColor("_Color", carColorMain[StatsCars.PlayerCarColor[i]]);
			carMaterials[i].SetColor("_ReflectColor", carColorReflection[StatsCars.PlayerCarColor[i]]);
		}
	}
}
