using System;

/// <summary>
/// One builder per scene name: makes the objects, names, tags, components, inspector values and
/// prefabs that the scripts of that scene look up or use.
/// </summary>
public static class Scenes {

	public static void Build(string name) {
		switch (name) {
			default:
				Console.WriteLine("scene " + name + " is not built by this host yet");
				break;
		}
	}
}
