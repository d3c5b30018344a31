/*
 * Shows a choice between tilt and touch controls and starts the race once the player accepts it.
 * Start finds the sound and map menu objects by name, raises the static IsOpen flag and draws the
 * current state. Each ChangeGyro overload writes PlayerPrefsManager.enableGyro directly and then
 * redraws, so the images always follow that shared setting. ButtonAccept saves the options, lowers
 * IsOpen and hands control to MapMenuController.StartRace.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerMenuFirstTime : MonoBehaviour 
{

	/// <summary>
	/// Static so other scripts can see whether this menu is on screen without holding a reference;
	/// set true in Start and false in ButtonAccept.
	/// </summary>
	public static bool IsOpen = false;

	private bool enableGyro;
	public Sprite spriteToggleLeft;
	public Sprite spriteToggleRight;
	
	private GarageSoundController garageSoundScript;
	private MapMenuController mapMenuController;

	public Image imageControlTilt;
	public Image imageControlTouch;
	public Image imageControllerGyro;


	void Start () 
	{
		this.garageSoundScript = GameObject.Find("SoundController").GetComponent<GarageSoundController>();
		this.mapMenuController = GameObject.Find("MapMenuController").GetComponent<MapMenuController>();
		
		IsOpen = true;
		this.enableGyro = PlayerPrefsManager.enableGyro;
		
		this.UpdateImages();
	}

	/// <summary>
	/// Highlights the chosen scheme while keeping each image's RGB: the chosen image gets alpha 1
	/// (255/255) and the other 0.39, so with gyro on, tilt is full, touch is dimmed and the toggle
	/// shows the right-hand sprite.
	/// </summary>
	private void UpdateImages()
	{
		if(PlayerPrefsManager.enableGyro)
		{
			this.imageControlTouch.color = new Color(this.imageControlTouch.color.r,
			                                         this.imageControlTouch.color.g,
			                                         this.imageControlTouch.color.b,
			                                         0.39f);
			
			this.imageControlTilt.color = new Color(this.imageControlTilt.color.r,
			                                        this.imageControlTilt.color.g,
			                                        this.imageControlTilt.color.b,
			                                        (float)255/255);
			this.imageControllerGyro.sprite = this.spriteToggleRight;
		}
		else
		{
			this.imageControlTouch.color = new Color(this.imageControlTouch.color.r,
			                                         this.imageControlTouch.color.g,
			                                         this.imageControlTouch.color.b,
			                                         (float)255/255);
			
			this.imageControlTilt.color = new Color(this.imageControlTilt.color.r,
			                                        this.imageControlTilt.color.g,
			                                        this.imageControlTilt.color.b,
			                                        0.39f);
			this.imageControllerGyro.sprite = this.spriteToggleLeft;
		}
	}

	public void ButtonAccept()
	{
		this.garageSoundScript.PlayClip(0);
		PlayerPrefsManager.SaveOptions();
		ControllerMenuFirstTime.IsOpen = false;
		this.mapMenuController.StartRace();
	}
	public void ChangeGyro()
	{
		if(PlayerPrefsManager.enableGyro)
			PlayerPrefsManager.enableGyro = false;
		else
			PlayerPrefsManager.enableGyro = true;
		
		this.UpdateImages();
	}
	/// <summary>
	/// Sets the value instead of flipping it, so pressing the same option twice leaves the choice
	/// unchanged.
	/// </summary>
	public void ChangeGyro(bool _isTilt)
	{
		if(_isTilt)
			PlayerPrefsManager.enableGyro = true;
		else
			PlayerPrefsManager.enableGyro = false;
		
		this.UpdateImages();
	}
}
