/*
 * Runs an options dialog whose toggles edit the shared PlayerPrefsManager settings live, so they
 * can then be committed or rolled back. Awake copies the five settings into private fields as a
 * snapshot before drawing the toggles, and each Change method flips one live setting and redraws.
 * ButtonAccept compares the snapshot with the live music setting to play or pause music, then
 * saves and destroys the dialog. ButtonCancel writes the snapshot back without saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuController : MonoBehaviour {

	/// <summary>
	/// Static flag raised in Awake and lowered by both accept and cancel just before the dialog
	/// object is destroyed.
	/// </summary>
	public static bool IsOpen;

	/// <summary>
	/// Values as they were when the dialog opened: ButtonCancel restores them, and ButtonAccept
	/// uses enableMusic to detect a change.
	/// </summary>
	private bool enableMusic;
	private bool enableSound;
	private bool enableVibration;
	private bool enableGyro;
	private bool enableKMH;

	public Color colorOn;
	public Color colorOff;

	public Sprite spriteToggleLeft;
	public Sprite spriteToggleRight;
	
	private GarageSoundController garageSoundScript;
	
	public Image imageControllerGyro;
	public Image imageControllerKMH;
	public Image imageControllerSound;
	public Image imageControllerMusic;
	public Image imageControllerVibration;
	
	void Awake () 
	{
		garageSoundScript = GameObject.Find("SoundController").GetComponent<GarageSoundController>();

		IsOpen = true;
		this.enableMusic = 		PlayerPrefsManager.enableMusic;
		this.enableSound = 		PlayerPrefsManager.enableSFX;
		this.enableVibration = 	PlayerPrefsManager.enableVibration;
		this.enableGyro = 		PlayerPrefsManager.enableGyro;
		this.enableKMH = 		PlayerPrefsManager.enableKMH;

		this.UpdateImages();
	}

	/// <summary>
	/// Redraws from the live settings, not the snapshot: gyro and speed unit use left/right toggle
	/// sprites, while music, sound and vibration use the on/off tint colours.
	/// </summary>
	private void UpdateImages()
	{
		if(PlayerPrefsManager.enableGyro)
			this.imageControllerGyro.sprite = this.spriteToggleRight;
		else
			this.imageControllerGyro.sprite = this.spriteToggleLeft;

		if(PlayerPrefsManager.enableKMH)
			this.imageControllerKMH.sprite = this.spriteToggleRight;
		else
			this.imageControllerKMH.sprite = this.spriteToggleLeft;

		if(PlayerPrefsManager.enableMusic)
			this.imageControllerMusic.color = this.colorOn;
		else
			this.imageControllerMusic.color = this.colorOff;

		if(PlayerPrefsManager.enableSFX)
			this.imageControllerSound.color = this.colorOn;
		else
			this.imageControllerSound.color = this.colorOff;

		if(PlayerPrefsManager.enableVibration)
			this.imageControllerVibration.color = this.colorOn;
		else
			this.imageControllerVibration.color = this.colorOff;
	}

	public void ButtonAccept()
	{
		// In the main menu both directions are handled: off to on calls Play, on to off calls
		// Pause, and an unchanged setting leaves the music alone.
		if(Application.loadedLevelName == "MainMenu")
		{
			MusicController musicController = GameObject.FindGameObjectWithTag("MusicController").GetComponent<MusicController>();

			if(this.enableMusic == false && PlayerPrefsManager.enableMusic == true)
			{
				musicController.Play();
			}
			
			if(this.enableMusic == true && PlayerPrefsManager.enableMusic == false)
			{
				musicController.Pause();
			}
		}
		else if(Application.loadedLevelName == "Race")
		{
			UICarControls uiCarControls = GameObject.Find("GameController").GetComponent<UICarControls>();
			MusicController musicController = GameObject.FindGameObjectWithTag("MusicController").GetComponent<MusicController>();

			// In the race scene only switching music off is acted on here.
			if(this.enableMusic == true && PlayerPrefsManager.enableMusic == false)
			{
				musicController.Pause();
			}

			// Runs after the settings were edited in the dialog, so UICarControls sets controls
			// from the new values.
			uiCarControls.SetControls();
		}

		
		garageSoundScript.PlayClip(0);
		PlayerPrefsManager.SaveOptions();
		IsOpen = false;
		Destroy(this.gameObject);
	}
	/// <summary>
	/// Rolls back by assigning the snapshot and never calls SaveOptions, so nothing edited in the
	/// dialog is saved by cancelling.
	/// </summary>
	public void ButtonCancel()
	{
		PlayerPrefsManager.enableMusic = 		this.enableMusic;
		PlayerPrefsManager.enableSFX = 			this.enableSound;
		PlayerPrefsManager.enableVibration = 	this.enableVibration;
		PlayerPrefsManager.enableGyro = 		this.enableGyro;
		PlayerPrefsManager.enableKMH = 			this.enableKMH;

		// Music switched on in the dialog is already playing (MusicController reads the live
		// setting), so putting it back to off pauses it.
		if(this.enableMusic == false)
		{
			GameObject.FindGameObjectWithTag("MusicController").GetComponent<MusicController>().Pause();
		}

		// Clip 1 marks cancel; ButtonAccept plays clip 0.
		garageSoundScript.PlayClip(1);
		IsOpen = false;
		Destroy(this.gameObject);
	}
	public void ChangeGyro()
	{
		if(PlayerPrefsManager.enableGyro)
			PlayerPrefsManager.enableGyro = false;
		else
			PlayerPrefsManager.enableGyro = true;

		this.UpdateImages();
	}
	public void ChangeKMH()
	{
		if(PlayerPrefsManager.enableKMH)
			PlayerPrefsManager.enableKMH = false;
		else
			PlayerPrefsManager.enableKMH = true;

		this.UpdateImages();
	}
	public void ChangeMusic()
	{
		if(PlayerPrefsManager.enableMusic)
			PlayerPrefsManager.enableMusic = false;
		else
			PlayerPrefsManager.enableMusic = true;

		this.UpdateImages();
	}
	public void ChangeSound()
	{
		if(PlayerPrefsManager.enableSFX)
			PlayerPrefsManager.enableSFX = false;
		else
			PlayerPrefsManager.enableSFX = true;

		this.UpdateImages();
	}
	public void ChangeVibration()
	{
		if(PlayerPrefsManager.enableVibration)
		{
			PlayerPrefsManager.enableVibration = false;
		}
		else
		{
			PlayerPrefsManager.enableVibration = true;
		}
		
		this.UpdateImages();
	}
}
