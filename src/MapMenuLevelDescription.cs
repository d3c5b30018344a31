using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's panel for the selected level: its number, mode, rewards, target times, difficulty and
/// rivals' cars with their top speed from SceneTransitionOptions. While the level is locked it shows
/// the stars needed instead of the play button.
/// </summary>
public class MapMenuLevelDescription : MonoBehaviour {

	public static bool IsLevelLocked;
	public static int StarsLevelLocked;

	public Text textLevel;
	public Text textMode;
	public Text textReward;
	public Text textTime;
	public Text textDifficulty;
	public Text textRivals;
	public Text textStarsLocked;
	public GameObject panelLocked;
	public GameObject buttonPlay;

	private string[] difficultyNames = { "Very easy", "Easy", "Medium", "Hard", "Very hard" };
	private SceneTransitionOptions sceneTransitionOptions;

	void Awake() {
		sceneTransitionOptions = GameObject.Find("GarageToRaceObject").GetComponent<SceneTransitionOptions>();
	}

	public void UpdateLevelDescription() {
		int[] reward = sceneTransitionOptions.levelReward;
		int[] time = sceneTransitionOptions.levelTime;
		textLevel.text = "Level " + (sceneTransitionOptions.levelIndex + 1).ToString();
		textReward.text = string.Empty;
		textTime.text = string.Empty;
		textDifficulty.text = difficultyNames[(int)sceneTransitionOptions.levelDifficulty];
		textRivals.text = string.Empty;

		switch (sceneTransitionOptions.levelMode) {
		case LevelMode.Race:
			textMode.text = "Race";
			textReward.text = RewardsText(reward);
			textRivals.text = RivalsText(4);
			break;
		case LevelMode.TimeTrial:
			textMode.text = "Time Trial";
			textReward.text = RewardsText(reward);
			textTime.text = "1st " + TimeText(time[0]) + "  2nd " + TimeText(time[1]) + "  3rd " + TimeText(time[2]);
			break;
		case LevelMode.Boss:
			textMode.text = "Boss";
			textReward.text = "$" + reward[0].ToString("###,###,##0");
			textRivals.text = RivalsText(1);
			break;
		case LevelMode.Leaderboard:
			textMode.text = "Leaderboard";
			float best = PlayerPrefsManager.LevelTime[sceneTransitionOptions.levelIndex];
			textTime.text = PlayerPrefsManager.enableKMH ? "Best " + best.ToString("F2") + " km" : "Best " + (best * 0.621371f).ToString("F2") + " mi";
			break;
		}

		panelLocked.SetActive(IsLevelLocked);
		buttonPlay.SetActive(!IsLevelLocked);
		textStarsLocked.text = IsLevelLocked ? "Needs " + StarsLevelLocked.ToString() + " stars" : string.Empty;
	}

	// Paid by place as the final screen pays: each place adds the rewards of the places below.
	private string RewardsText(int[] _reward) {
		return "1st $" + (_reward[0] + _reward[1] + _reward[2]).ToString("###,###,##0")
			+ "  2nd $" + (_reward[1] + _reward[2]).ToString("###,###,##0")
			+ "  3rd $" + _reward[2].ToString("###,###,##0");
	}

	// A race has four rivals and a boss race one, as MapMenuController.SelectLevel sets their stats.
	private string RivalsText(int _count) {
		string text = "Rivals:";
		for (int i = 0; i < _count; i++) {
			text += (i > 0 ? "," : string.Empty) + " " + StatsCars.carName[sceneTransitionOptions.CarModelColor[i, 0]]
				+ " (speed " + (sceneTransitionOptions.CarEnemySpeed[i] * 100f).ToString("0") + ")";
		}
		return text;
	}

	private string TimeText(int _seconds) {
		return (_seconds / 60).ToString() + ":" + (_seconds % 60).ToString("00");
	}
}
