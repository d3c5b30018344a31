// Stand-in for the Unity engine's RenderSettings: the scene's sky, ambient light and fog, kept.
namespace UnityEngine {
	/// <summary>Scene-wide look settings (kept, nothing else).</summary>
	public static class RenderSettings {
		public static Material skybox { get; set; }
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }

		internal static void Reset() { skybox = null; ambientLight = new Color(0.2f, 0.2f, 0.2f); fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f); }
	}
}
