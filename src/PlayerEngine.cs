using UnityEngine;

/// <summary>
/// Engine and effect sound for the player car or an AI car, using whichever control reference is
/// set.
/// </summary>
public class PlayerEngine : MonoBehaviour
{
	//Referencias a los controles - usados para sacar información de velocidad
	public PlayerControl playerControl;
	public AiControl aiControl;

	//Personal sources
    AudioSource engineSource;
    public AudioSource sfxSource;
    public AudioSource sfxHitSides;
    
	//Audio clips
	public AudioClip clipTurbo;
	public AudioClip clipBrakes;
    public AudioClip clipExplosion;

	//Pitch based on gears
	float[] gearChange = new float[] { 0f, 0.15f, 0.30f, 0.60f, 0.80f, 1f };

    //Sfx - bocinas, cambio de velocidades, nitro, bupu (despues se anhade al otro channel)
    //one shot - bocina, turbo, brakes, explotar carro

	float volumeMinEngine;
	float volumeMaxEngine;

	//Booleanos para ejecutar condiciones diferentes dependiendo de si es, o no, un AI (no mover el sonido con el jugador) / Booleans so the engine will be moved based on vehicle
	bool isPlayerScript;
	bool engineActivated;

	// Use this for initialization
	void Awake () {
        engineSource = gameObject.GetComponent<AudioSource>();

		//Comprobar que script de los 2 controles existe (para saber que tipo de carro es)
		if (playerControl == null) {
			isPlayerScript = false;
		} else {
			isPlayerScript = true;
		}

		engineSource.volume = 0f;
	}

	void Start() {
		//Agregar este modulo como observable de la mayoría de las funciones relacionadas con el volumen
        GUIManager guiManager = GameObject.Find("GameController").GetComponent<GUIManager>();
        guiManager.PlayerEngine.Add(this);

		volumeMaxEngine = PlayerPrefsManager.sfxEngineVolume;
		// Engine volume runs from 60% of the saved setting when stopped up to the full setting at
		// top speed.
		volumeMinEngine = volumeMaxEngine * 0.6f;

        sfxHitSides.volume = PlayerPrefsManager.sfxHitSidesVolume;

		PlayMotor();

		//Esperar un poco para poder activar el motor, sonaba mal, mejor esperar un poco el checking
		Invoke("ActivateEngine", 0.25f);
	}

	void ActivateEngine() {
		engineActivated = true;
	}
	
	// Update is called once per frame, estoy actualizando el gear y pitch con el que corre
	void Update () {
		if (engineActivated == true) {
			float velocityMotor;

			if (isPlayerScript) {
				velocityMotor = playerControl.ActualSpeedForward / playerControl.CarSpeed;
			} else {
				velocityMotor = aiControl.ActualSpeedForward / aiControl.CarSpeed;
			}

            int indexArray = 0;

            if (velocityMotor <= 0f)
            {
                indexArray = 0;
            }
            else if (velocityMotor > 0f && velocityMotor < gearChange[1])
            {
                indexArray = 1;
            }
			else if(velocityMotor >= gearChange[0] && velocityMotor < gearChange[2])
            {
                indexArray = 2;
            }
			else if(velocityMotor >= gearChange[1] && velocityMotor < gearChange[3])
            {
                indexArray = 3;
            }
			else if(velocityMotor >= gearChange[2] && velocityMotor < gearChange[4])
            {
                indexArray = 4;
            }
			else if(velocityMotor >= gearChange[4])
            {
                indexArray = 5;
            }

			//Hacer otros calculos para pitch
			
			float pitchEngine = 0f;

			if (indexArray > 0) {
				float gearLength = gearChange[(indexArray)] - gearChange[(indexArray - 1)];
				// Example: at 0.45 of top speed the gear is 3 (0.30 to 0.60), so pitchEngine is
				// 0.5 and pitch is 0.875.
				pitchEngine = (velocityMotor - gearChange[indexArray - 1]) / gearLength;
			}

			engineSource.pitch = Mathf.Lerp (0.75f, 1, pitchEngine);
			// Lerp clamps at 1, so nitro speeds beyond top speed keep volume at its maximum while
			// pitch may go above 1.
			engineSource.volume = Mathf.Lerp(volumeMinEngine, volumeMaxEngine, velocityMotor);
		}
	}

	public void ActivateTurbo() {
        if (isPlayerScript && PlayerPrefsManager.enableSFX) {
		    sfxSource.PlayOneShot(clipTurbo, PlayerPrefsManager.sfxTurboVolume);
        }
	}

	public void ActivateBrakes() {
        if (PlayerPrefsManager.enableSFX)
        {
		    sfxSource.PlayOneShot(clipBrakes, PlayerPrefsManager.sfxBrakesVolume);
        }
	}

    public void ActivateHitSides() {
        // Not restarted while already playing, so repeated wall contacts keep one continuous
        // scrape.
        if (PlayerPrefsManager.enableSFX && !sfxHitSides.isPlaying) {
            sfxHitSides.Play();
        }
    }

    public void DeactivateHitSides() {
        if (sfxHitSides.isPlaying) {
            sfxHitSides.Stop();
        }
    }

	public void PauseMotor() {
		engineSource.Pause();
	}

	public void PlayMotor() {
        if (PlayerPrefsManager.enableSFX)
        {
		    engineSource.Play();
        }
	}

    public void CarExplodes() {
        if (PlayerPrefsManager.enableSFX) {
            // Played on the engine source itself, so the explosion takes the engine's current
            // pitch.
            engineSource.PlayOneShot(clipExplosion);
        }
    }
}
