/// <summary>
/// Direction of the traffic: all with the player, both ways, or all against the player.
/// </summary>
public enum LevelTrafficWay {
	OneWay,
	TwoWay,
	Opposite
}
