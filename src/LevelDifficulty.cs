/// <summary>
/// Rival difficulty; the value indexes PlayerPrefsManager.difficultySpeedMultiplierAhead/Behind.
/// </summary>
public enum LevelDifficulty {
	VeryEasy,
	Easy,
	Medium,
	Hard,
	VeryHard
}
