/*
 * Flashes a UI Image after a hit. ApplyHit starts an alpha ramp that Update raises to a small peak
 * and then lowers back to transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageEffect : MonoBehaviour {

	Image damageEffectImage;

	bool isAnimating;
	bool isGoingUp;

	float alphaLimit = 0.1f;
	float speedUp = 0.1f;
	float speedDown = 0.05f;

	void Awake () {

		damageEffectImage = gameObject.GetComponent<Image>();
		damageEffectImage.color = new Color(damageEffectImage.color.r, damageEffectImage.color.g, damageEffectImage.color.b, 0);

		// Steps are scaled by the peak to 0.01 up and 0.005 down per frame. Rising to 0.1 takes 10
		// frames and fading takes 20, whatever Time.deltaTime is.
		speedUp *= alphaLimit;
		speedDown *= alphaLimit;
	}

	void Start () {
	
	}

	void Update () {

		if (isAnimating) {

			float actualAlpha = damageEffectImage.color.a;
			if (isGoingUp) {

				actualAlpha += speedUp;
				if (actualAlpha >= alphaLimit) {
					
					isGoingUp = false;
					actualAlpha = alphaLimit;
				}
			} else {

				actualAlpha -= speedDown;
				if (actualAlpha <= 0) {
					
					isAnimating = false;
					actualAlpha = 0;
				}
			}

			damageEffectImage.color = new Color(damageEffectImage.color.r, damageEffectImage.color.g, damageEffectImage.color.b, actualAlpha);
		}
	}

	public void ApplyHit () {

		isAnimating = true;
		isGoingUp = true;
	}
}
