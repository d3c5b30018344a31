// Stand-in for the Unity engine's Debug: log lines go to standard output.
namespace UnityEngine {
	/// <summary>Writes each log message as one line on standard output.</summary>
	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogError(object message) { System.Console.WriteLine(message); }
	}
}
