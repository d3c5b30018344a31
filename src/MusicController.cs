/*
 * Plays a shuffled, looping playlist of clips on the AudioSource of its own GameObject and keeps
 * one controller alive across scenes. Awake decides which tagged controller survives. Start
 * shuffles the track order into audioPlaylist and starts the first clip. Update moves on to the
 * next track whenever the clip ends by itself. The isPaused flag is shared by Play, Pause, Stop
 * and Update. It stops Update from reading a deliberate stop as a track's end, and it stops the
 * song banner from showing again on resume.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicController : MonoBehaviour {

	public bool isMainMenuController;
	/// <summary>
	/// These are parallel arrays: one track number picks the clip, its author and its title, so all
	/// three must keep the same length and order.
	/// </summary>
	public AudioClip[] audioTracks = new AudioClip[3];
	public string[] authorTracks = new string[3];
	public string[] nameTracks = new string[3];

	/// <summary>
	/// Holds the shuffled order of track numbers. playlistIndex points into this list, not into
	/// audioTracks.
	/// </summary>
	private List<int> audioPlaylist = new List<int>();
	private int playlistIndex;

	private AudioSource musicSource;
	private bool isPaused;

	// LEVEL STATUS CONTROLLING
	private AudioSource[] motorsAudioSource;

	private void Awake() {
		// Search for duplicate instances
		GameObject[] musicControllers = GameObject.FindGameObjectsWithTag ("MusicController");
		bool hasDuplicates = false;
		if (musicControllers.Length > 1) {
			hasDuplicates = true;

			// If someone is not main menu, destroy the old main menu music
			if (!isMainMenuController) {
				// Only the first main-menu controller found is removed. DestroyImmediate takes it
				// away at once rather than at the end of the frame.
				for (int i = 0; i < musicControllers.Length; i++) {
					MusicController _musicController = musicControllers[i].GetComponent<MusicController>();
					if (_musicController.isMainMenuController) {
						DestroyImmediate (musicControllers[i]);
						break;
					}
				}
			}
		} 

		if (hasDuplicates && isMainMenuController) {	// I'm an old main menu, and other controllers exist, and are not main menu, so I get destroyed
			Destroy (gameObject);
		} else {
			musicSource = gameObject.GetComponent<AudioSource> ();
			musicSource.volume = PlayerPrefsManager.musicVolume;

			if (isMainMenuController) {
				DontDestroyOnLoad (gameObject);
			}
		}
	}

	private void Start() {
		OrderPlaylistRandom ();
		playlistIndex = 0;

		LoadAudioClip ();

		if (PlayerPrefsManager.enableMusic) {
			Play ();
		}
	}

	private void Update() {
		if (PlayerPrefsManager.enableMusic && !musicSource.isPlaying && !isPaused) {
			NextTrack();
		}
	}

	private void OrderPlaylistRandom() {
		for (int i = 0; i < audioTracks.Length; i++) {
			int _index = -1;
			bool _isFinding;

			// Keeps drawing until it gets a number not yet in the list. With 3 tracks the list
			// ends as a permutation such as 2, 0, 1.
			do {
				_isFinding = true;
				_index = Random.Range (0, audioTracks.Length);

				for (int j = 0; j < audioPlaylist.Count; j++) {
					if (audioPlaylist [j] == _index) {
						_isFinding = false;
						break;
					}
				}
			} while(!_isFinding);

			audioPlaylist.Add (_index);
		}
	}

	private void LoadAudioClip() {
		musicSource.clip = audioTracks[audioPlaylist[playlistIndex]];
	}

	public void RegisterMotors(AudioSource[] _motorsArray) {
		motorsAudioSource = _motorsArray;
	}

	public void Play() {
		if (PlayerPrefsManager.enableMusic && !musicSource.isPlaying) {
			// Resuming after Pause or Stop finds isPaused true, so the banner shows only when a
			// track starts fresh.
			if (!isPaused) {
				ShowSoundtrack ();
			}
			isPaused = false;
			musicSource.Play ();
		}
	}

	public void Pause() {
		if (musicSource.isPlaying) {
			isPaused = true;
			musicSource.Pause ();

			// Also pause motors if exist
			if (motorsAudioSource != null) {
				if (motorsAudioSource.Length > 0) {
					for (int i = 0; i < motorsAudioSource.Length; i++) {
						motorsAudioSource [i].Pause ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets isPaused, so Update does not read the stop as the end of a track and start the next one.
	/// </summary>
	public void Stop() {
		if (musicSource.isPlaying) {
			isPaused = true;
			musicSource.Stop ();
		}
	}

	public void PreviousTrack() {
		playlistIndex--;
		// Wraps around: with 3 entries, stepping back from 0 lands on 2. NextTrack wraps 2 forward
		// to 0 the same way.
		if (playlistIndex < 0) {
			playlistIndex = audioPlaylist.Count - 1;
		}

		LoadAudioClip ();
		Play ();
	}

	public void NextTrack() {
		playlistIndex++;
		if (playlistIndex > audioPlaylist.Count - 1) {
			playlistIndex = 0;
		}

		LoadAudioClip ();
		Play ();
	}

	/// <summary>
	/// Loads the SoundtrackBox prefab from Resources, creates a copy and passes it the author and
	/// title of the current playlist entry.
	/// </summary>
	private void ShowSoundtrack() {
		(Instantiate (Resources.Load ("SoundtrackBox")) as GameObject).GetComponent<SoundtrackBox> ().FeedData (authorTracks [audioPlaylist [playlistIndex]], nameTracks [audioPlaylist [playlistIndex]]);
	}
}
