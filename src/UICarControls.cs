using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// class to manage the visual camera control (Set the controls visualy in the correct buttons and change the arrows, brake button, etc when the player are pressing).
/// </summary>
public class UICarControls : MonoBehaviour {

	#region VARIABLE
    //public variable
    public GameObject panelAnalogic;
    public GameObject panelGyroscope;

    public Text kmhText;

    public Image leftArrowImage;
    public Image rightArrowImage;
    public Image brakeImage;
    public Image nitroImage;
    public Image brakeImageGyro;
    public Image nitroImageGyro;
    public Image accelerationImage;
    public Image accelerationImageGyro;

    public Sprite leftArrowOff;
    public Sprite leftArrowOn;
    public Sprite rightArrowOff;
    public Sprite rightArrowOn;
    public Sprite brakeOff;
    public Sprite brakeOn;
    public Sprite nitroOff;
    public Sprite nitroOn;
    public Sprite accelerationOff;
    public Sprite accelerationOn;
    #endregion

    #region METHODS
    // Use this for initialization
    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start () {
        SetControls();
	}
	
    /// <summary>
    /// Sets the controls.
    /// </summary>
    public void SetControls()
    {
        // Only one control panel is active at a time; tilt mode shows the gyroscope panel and
        // hides the touch panel.
        if (PlayerPrefsManager.enableGyro)
        {
            panelAnalogic.SetActive(false);
            panelGyroscope.SetActive(true);
        }
        else
        {
            panelAnalogic.SetActive(true);
            panelGyroscope.SetActive(false);
        }

        // Only the unit label switches here; the speed value shown next to it is set elsewhere.
        if (PlayerPrefsManager.enableKMH)
        {
            kmhText.text = "KMH";
        }
        else
        {
            kmhText.text = "MPH";
        }

    }

    /// <summary>
    /// Updates the left arrow.
    /// </summary>
    /// <param name="_status">If set to <c>true</c> "x".</param>
    public void UpdateLeftArrow(bool _status)
    {
        if (_status)
        {
            leftArrowImage.sprite = leftArrowOn;
        }
        else
        {
            leftArrowImage.sprite = leftArrowOff;
        }
    }

    /// <summary>
    /// Updates the right arrow.
    /// </summary>
    /// <param name="_status">If set to <c>true</c> "x".</param>
    public void UpdateRightArrow(bool _status)
    {
        if (_status)
        {
            rightArrowImage.sprite = rightArrowOn;
        }
        else
        {
            rightArrowImage.sprite = rightArrowOff;
        }
    }

    /// <summary>
    /// Updates the brake.
    /// </summary>
    /// <param name="_status">If set to <c>true</c> "x".</param>
    public void UpdateBrake(bool _status)
    {
        // Brake, accelerator and nitro update both the touch and tilt images, so both panels match
        // whichever is visible; the steering arrows exist only on the touch panel.
        if (_status)
        {
            brakeImage.sprite = brakeOn;
            brakeImageGyro.sprite = brakeOn;
        }
        else
        {
            brakeImage.sprite = brakeOff;
            brakeImageGyro.sprite = brakeOff;
        }
    }

    /// <summary>
    /// Updates the accelerator.
    /// </summary>
    /// <param name="_status">If set to <c>true</c> "x".</param>
    public void UpdateAccelerator(bool _status)
    {
        if (_status)
        {
            accelerationImage.sprite = accelerationOn;
            accelerationImageGyro.sprite = accelerationOn;
        }
        else
        {
            accelerationImage.sprite = accelerationOff;
            accelerationImageGyro.sprite = accelerationOff;
        }
    }

    /// <summary>
    /// Updates the nitro.
    /// </summary>
    /// <param name="_status">If set to <c>true</c> "x".</param>
    public void UpdateNitro(bool _status)
    {
        if (_status)
        {
            nitroImage.sprite = nitroOn;
            nitroImageGyro.sprite = nitroOn;
        }
        else
        {
            nitroImage.sprite = nitroOff;
            nitroImageGyro.sprite = nitroOff;
        }
    }
    #endregion
	
}
