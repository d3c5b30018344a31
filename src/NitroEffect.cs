using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// class to manage the nitro effect when the player uses the nitro item (Shows that effect in the Panels that is in front of the camera).
/// </summary>
public class NitroEffect : MonoBehaviour {

	#region VARIABLE
    //private variable
    private Image nitroEffectImage;
    private PlayerControl playerControl;

    private float alphaLimit = 0.15f;
    private float speedUp = 0.35f;
    private float speedDown = 0.35f;
    #endregion
    
    #region METHODS

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake () {
        nitroEffectImage = gameObject.GetComponent<Image>();

        // The overlay starts fully transparent and keeps its colour, only alpha is animated.
        nitroEffectImage.color = new Color(nitroEffectImage.color.r, nitroEffectImage.color.g, nitroEffectImage.color.b, 0f);


        // Rates are scaled by the limit, so 0.35 * 0.15 gives 0.0525 alpha per second and a full
        // fade in or out takes about 2.9 seconds.
        speedUp = speedUp * alphaLimit;

        speedDown = speedDown * alphaLimit;
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        playerControl = GameObject.Find("ObjectPlayer").GetComponent<PlayerControl>();
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {

        float actualAlpha = nitroEffectImage.color.a;

        if (playerControl.IsNitro)
        {
            if (actualAlpha < alphaLimit)
            {
                actualAlpha += speedUp * Time.deltaTime;

                // Clamped so a large frame time cannot push alpha past the limit or below zero.
                if (actualAlpha > alphaLimit)
                {
                    actualAlpha = alphaLimit;
                }
            }

            nitroEffectImage.color = new Color(nitroEffectImage.color.r, nitroEffectImage.color.g, nitroEffectImage.color.b, actualAlpha);

        }
        else
        {
            if (actualAlpha > 0f)
            {
                actualAlpha -= speedDown * Time.deltaTime;

                if (actualAlpha < 0f)
                {
                    actualAlpha = 0f;
                }
            }

            nitroEffectImage.color = new Color(nitroEffectImage.color.r, nitroEffectImage.color.g, nitroEffectImage.color.b, actualAlpha);
        }

	}


    #endregion

    
}
