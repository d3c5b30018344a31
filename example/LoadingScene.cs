using UnityEngine;
using B = Build;

/// <summary>
/// Builds the LoadingMap and LoadingRace scenes: the LoadingScreen with its tip text, which loads
/// the map or the race after half a second.
/// </summary>
public static class LoadingScene {

	public static void Build(bool loadMap) {
		GameObject canvas = B.Object("Canvas");
		LoadingScreen screen = B.Object("LoadingScreen", canvas).AddComponent<LoadingScreen>();
		screen.loadMap = loadMap;
		screen.textTip = B.Text("TipText", canvas);
	}
}
