/// <summary>
/// The kind of race a level plays: Race against four rivals, a Boss against one, a TimeTrial
/// against the clock, or a Leaderboard run from checkpoint to checkpoint.
/// </summary>
public enum LevelMode {
	Race,
	Boss,
	TimeTrial,
	Leaderboard
}
