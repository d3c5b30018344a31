/// <summary>
/// Builds the Race scene.
/// </summary>
public static class RaceScene {

	public static void Build() {
	}
}
