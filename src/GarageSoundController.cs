/*
 * Plays a UI sound effect picked by an integer id through this object's AudioSource, at
 * PlayerPrefsManager.sfxUIVolume. Nothing plays while PlayerPrefsManager.enableSFX is false.
 */
using UnityEngine;

public class GarageSoundController : MonoBehaviour
{
    public AudioClip 
        sfxAccept,
        sfxCancel,
        sfxStartRace,
		sfxSprayPaint,
		sfxTorque,
		sfxUpgrade,
		sfxBuyCar,
        sfxRaceCountdown,
        sfxMainMenu,
        sfxUpgradeSelect,
        sfxBuyAnything;

    /// <summary>
    /// Cached in Awake from the same GameObject; PlayClip needs it, so an AudioSource must be
    /// attached.
    /// </summary>
    private AudioSource audioSource;

	private void Awake ()
	{
        audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	void Start ()  
	{
		
	}

    /// <summary>
    /// Ids 0 to 10 map in order to the eleven clips above, so id 0 is sfxAccept and id 10 is
    /// sfxBuyAnything. Any other id plays nothing.
    /// </summary>
    public void PlayClip(int _clipId)
    {
        if (PlayerPrefsManager.enableSFX)
        {
            switch (_clipId)
            {
                // PlayOneShot lets clips overlap instead of cutting off one still playing.
                case 0: 
                    audioSource.PlayOneShot(sfxAccept, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 1:
                    audioSource.PlayOneShot(sfxCancel, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 2:
                    audioSource.PlayOneShot(sfxStartRace, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 3:
                    audioSource.PlayOneShot(sfxSprayPaint, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 4:
                    audioSource.PlayOneShot(sfxTorque, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 5:
                    audioSource.PlayOneShot(sfxUpgrade, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 6:
                    audioSource.PlayOneShot(sfxBuyCar, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 7:
                    audioSource.PlayOneShot(sfxRaceCountdown, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 8:
                    audioSource.PlayOneShot(sfxMainMenu, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 9:
                    audioSource.PlayOneShot(sfxUpgradeSelect, PlayerPrefsManager.sfxUIVolume);
                    break;
                case 10:
                    audioSource.PlayOneShot(sfxBuyAnything, PlayerPrefsManager.sfxUIVolume);
                    break;
            }
        }
    }
}
