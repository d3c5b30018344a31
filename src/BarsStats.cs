/*
 * Draws two segmented bars from Image arrays. UpdateActual and UpdateUpgrade turn a 0–1 fraction
 * into a count of enabled segments. Update makes the first amountUpgrade upgrade segments pulse by
 * ramping their alpha between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarsStats : MonoBehaviour {

    private Color originalColorUpgrade;
	private bool blinkGoUp;
	private float diffAlpha;
	private int amountActual;
	private int amountUpgrade;
	private float speedBlink = 1.5f;

	public Image[] fillActual = new Image[30];
	public Image[] fillUpgrade = new Image[30];

	void Awake () {
        // Reads fillUpgrade[0], so the array needs at least one assigned Image; its RGB is kept
        // and only alpha is animated.
        originalColorUpgrade = fillUpgrade[0].color;
	}

	void Update () {
		// At 1.5 per second a full sweep from 0 to 1 takes about 0.67 s; hitting either bound
		// flips the direction.
		if ( blinkGoUp ) {
			diffAlpha += speedBlink*Time.deltaTime;
		} else {
			diffAlpha -= speedBlink*Time.deltaTime;
		}
		if ( diffAlpha <= 0.0f ) {
			diffAlpha = 0.0f;
			blinkGoUp = true;
		} else if ( diffAlpha >= 1.0f ) {
			diffAlpha = 1.0f;
			blinkGoUp = false;
		}

		Color colorUpgrade = new Color(originalColorUpgrade.r, originalColorUpgrade.g, originalColorUpgrade.b, diffAlpha);
		for ( int i=0; i<fillUpgrade.Length; i++ ) {
			if ( i<amountUpgrade ) {
				fillUpgrade[i].color = colorUpgrade;
			}
		}
	}

    public void UpdateActual (float _amountActual) {
        // The cast truncates: with 30 segments, 0.5 enables 15 and 0.99 enables 29.
        amountActual = (int)(fillActual.Length * _amountActual);

        for (int i=0; i<fillActual.Length; i++) {
            if (i < amountActual) {
                fillActual [i].enabled = true;
            } else {
                fillActual [i].enabled = false;
            }
        }
    }

    public void UpdateUpgrade (float _amountUpgrade) {
        amountUpgrade = (int)(fillUpgrade.Length * _amountUpgrade);
        for (int i=0; i<fillUpgrade.Length; i++) {
			if ( i<amountUpgrade ) {
				fillUpgrade[i].enabled = true;
			} else {
				fillUpgrade[i].enabled = false;
			}
		}
	}

}
