// Stand-in for the Unity engine's Application: level loading, quitting, URLs and device facts.
namespace UnityEngine {
	/// <summary>Network reachability of the device.</summary>
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	/// <summary>Languages the device can report (the ones the scripts compare with).</summary>
	public enum SystemLanguage { English, Spanish, Unknown }

	/// <summary>Loads levels through the host's scene builder; Quit ends the run; OpenURL keeps and prints the address.</summary>
	public static class Application {
		internal static string loadedLevel;

		public static string loadedLevelName { get { return loadedLevel; } }
		public static int targetFrameRate { get; set; } = 30;
		public static NetworkReachability internetReachability { get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		/// <summary>Loads the named level at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		/// <summary>Ends the run: saves PlayerPrefs as the engine does on quitting and prints "Application.Quit".</summary>
		public static void Quit() {
			if (Engine.HasQuit) return;
			PlayerPrefs.Save();
			Engine.HasQuit = true;
			System.Console.WriteLine("Application.Quit");
		}

		public static void OpenURL(string url) {
			Engine.OpenedURLs.Add(url);
			System.Console.WriteLine("OpenURL: " + url);
		}
	}
}
