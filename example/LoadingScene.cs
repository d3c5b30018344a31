/// <summary>
/// Builds the LoadingMap and LoadingRace scenes.
/// </summary>
public static class LoadingScene {

	public static void Build(bool loadMap) {
	}
}
