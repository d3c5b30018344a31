/// <summary>
/// Game statistics sent to analytics, each with an index (level or car).
/// </summary>
public enum AnalyticsBehaviourGame {
	LevelPlay,
	LevelWin,
	LevelLost,
	CarUnlock,
	Gift,
	DoubleGift
}
