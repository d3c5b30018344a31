/*
 * Runs the race HUD panels and their buttons: pause, resume, camera, options, home, restart and
 * leaderboard. Pausing sets Time.timeScale to 0, shows the pause panel and pauses the music and
 * each engine in PlayerEngine, and resuming reverses these steps. Home and restart leave the scene
 * only when GamePlayController.IsGameEnded, and otherwise instantiate a dialog prefab. Restart
 * also needs TimeStampManager.PlayerFuel above 0. Awake finds GarageToRaceObject and PribevoEngine
 * by name, and Start finds the music controller by tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour {
    
    
	#region VARIABLE
    //object reference
    
    public GameObject prefabDialogOptions;
    public GameObject prefabDialogHome;
    public GameObject prefabDialogRestart;
    public GameObject prefabDialogMovieFuel;


    public GameObject panelRace;
    public GameObject panelPause;
    public GameObject panelFinished;

    /// <summary>
    /// Provides levelMode for FinishedGame and levelIndex for ButtonPressLeaderboard.
    /// </summary>
    private SceneTransitionOptions sceneTransitionOptions;

    private PribevoEngine pribevoEngine;
    private bool onPause;

    public UIFinalManager uiFinalManager;

    private MusicController musicController;
    public GarageSoundController garageSoundController;
    
    /// <summary>
    /// Filled by other code through the setter, which replaces the whole list.
    /// </summary>
    private List<PlayerEngine> playerEngine = new List<PlayerEngine>();

    private UIManager uiManager;

    #endregion

    #region PROPERTIES

	public List<PlayerEngine> PlayerEngine {
		get {
			return this.playerEngine;
		}
		set {
			playerEngine = value;
		}
	}

	/// <summary>
	/// Read-only; only ButtonPressPause and ButtonPressResume change it.
	/// </summary>
	public bool OnPause {
		get {
			return this.onPause;
		}
	}


    #endregion

    #region METHODS

	void Awake () {

        uiManager = gameObject.GetComponent<UIManager>();

        // GameObject.Find returns null when no object has that name, so these lines throw if
        // either object is missing from the scene.
        sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
        pribevoEngine = GameObject.Find("PribevoEngine").GetComponent<PribevoEngine>();

        panelPause.SetActive(false);
        panelRace.SetActive(true);
        panelFinished.SetActive(false);
	}


    void Start()
    {
        musicController = GameObject.FindGameObjectWithTag("MusicController").GetComponent<MusicController>();     
    }

    public void FinishedGame(int _result)
    {
        // In Leaderboard mode the result is forced to 0, whatever the caller passed.
        if (sceneTransitionOptions.levelMode == LevelMode.Leaderboard)
        {
            _result = 0;
        }

        panelRace.SetActive(false);
        panelPause.SetActive(false);
        uiFinalManager.SetResult(_result);
        panelFinished.SetActive(true);

    }

    /// <summary>
    /// Buttons the press pause.
    /// </summary>
    public void ButtonPressPause()
    {
        // Clip 2 is played on pause, 1 on resume and 0 for the other buttons.
        garageSoundController.PlayClip(2);

        pribevoEngine.ShowBanner(0);
        // With a time scale of 0, Time.deltaTime is 0, which stops TimerControl's countdown and
        // NitroEffect's fade.
        Time.timeScale = 0f;
        panelPause.SetActive(true);
        onPause = true;
        musicController.Pause();

        for (int i = 0; i < playerEngine.Count; i++)
        {
            playerEngine[i].PauseMotor();
        }         
    }

    /// <summary>
    /// Buttons the change camera.
    /// </summary>
    public void ButtonChangeCamera()
    {
        garageSoundController.PlayClip(0);

        uiManager.ChangeCamera();
    }

    /// <summary>
    /// Buttons the press resume.
    /// </summary>
    public void ButtonPressResume()
    {
        garageSoundController.PlayClip(1);

        pribevoEngine.HideBanner();

        Time.timeScale = 1f;
        panelPause.SetActive(false);
        onPause = false;
        musicController.Play();

        for (int i = 0; i < playerEngine.Count; i++)
        {
            playerEngine[i].PlayMotor();
        }

    }

    /// <summary>
    /// Buttons the press options.
    /// </summary>
    public void ButtonPressOptions()
    {
        garageSoundController.PlayClip(0);
        Instantiate(prefabDialogOptions);

    }

    /// <summary>
    /// Buttons the press home.
    /// </summary>
    public void ButtonPressHome()
    {
        garageSoundController.PlayClip(0);

        if (GamePlayController.IsGameEnded)
        {
            // Time.timeScale persists across scene loads, and a pause may have left it at 0.
            Time.timeScale = 1f;

            pribevoEngine.HideBanner();

            Resources.UnloadUnusedAssets();

            Application.LoadLevel("LoadingMap");
        }
        else
        {
            Instantiate(prefabDialogHome);
        }

    }

    /// <summary>
    /// Buttons the press restart.
    /// </summary>
    public void ButtonPressRestart()
    {
        garageSoundController.PlayClip(0);

        // With no fuel left, the fuel dialog appears whether or not the game has ended.
        if(TimeStampManager.PlayerFuel > 0)
        {
            if (GamePlayController.IsGameEnded)
            {
                // Fuel is used only on the direct reload, not when the dialog is shown.
                TimeStampManager.ConsumeFuel();

                Time.timeScale = 1f;

                pribevoEngine.HideBanner();

                Resources.UnloadUnusedAssets();

                Application.LoadLevel("Race");
            }
            else
            {
                Instantiate(prefabDialogRestart);
            }
        }
        else
        {
            Instantiate(prefabDialogMovieFuel);
        }
        
    }

    /// <summary>
    /// Buttons the press leaderboard.
    /// </summary>
    public void ButtonPressLeaderboard()
    {
        pribevoEngine.HideBanner();

        // Any levelIndex missing from the switch keeps track 0.
        int leaderboardTrack = 0;

        // Maps twelve specific levelIndex values to leaderboard tracks 0 through 11.
        switch(sceneTransitionOptions.levelIndex)
        {
            case 6:
                leaderboardTrack = 0;
                break;
            case 13:
                leaderboardTrack = 1;
                break;
            case 19:
                leaderboardTrack = 2;
                break;
            case 27:
                leaderboardTrack = 3;
                break;
            case 36:
                leaderboardTrack = 4;
                break;
            case 44:
                leaderboardTrack = 5;
                break;
            case 54:
                leaderboardTrack = 6;
                break;
            case 64:
                leaderboardTrack = 7;
                break;
            case 76:
                leaderboardTrack = 8;
                break;
            case 87:
                leaderboardTrack = 9;
                break;
            case 99:
                leaderboardTrack = 10;
                break;
            case 108:
                leaderboardTrack = 11;
                break;
        }


        pribevoEngine.ShowLeaderboard(leaderboardTrack);
    }

    /// <summary>
    /// Starts the panning.
    /// </summary>
    public void StartPanning()
    {
        // The race panel stays hidden until FinishedPanning turns it back on.
        panelRace.SetActive(false);

    }

    /// <summary>
    /// Finisheds the panning.
    /// </summary>
    public void FinishedPanning()
    {
        panelRace.SetActive(true);
        
    }

    void LateUpdate()
    {
		// LateUpdate still runs while Time.timeScale is 0, so RetrieveTimeFuel is called every
		// frame during a pause, but not once the game has ended.
		if (onPause)
		{
			if(!GamePlayController.IsGameEnded)
			{
				TimeStampManager.RetrieveTimeFuel();
			}
		}
    }
    #endregion

    
}
