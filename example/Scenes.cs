using System;

/// <summary>
/// One builder per scene name: makes the objects, names, tags, components, inspector values and
/// prefabs that the scripts of that scene look up or use.
/// </summary>
public static class Scenes {

	public static void Build(string name) {
		switch (name) {
			case "Splash":
				SplashScene.Build();
				break;
			case "MainMenu":
				MainMenuScene.Build();
				break;
			case "MapMenu":
				MapMenuScene.Build();
				break;
			case "LoadingMap":
				LoadingScene.Build(true);
				break;
			case "LoadingRace":
				LoadingScene.Build(false);
				break;
			case "Race":
				RaceScene.Build();
				break;
			default:
				Console.WriteLine("scene " + name + " is not built by this host");
				break;
		}
	}
}
