// Stand-in for the Unity engine's Resources: the prefabs the host registered by path.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Load returns what the host registered under the path (Engine.RegisterResource), else null.</summary>
	public static class Resources {
		internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

		public static Object Load(string path) { Object o; return registry.TryGetValue(path, out o) ? o : null; }

		/// <summary>Nothing to unload here.</summary>
		public static void UnloadUnusedAssets() { }
	}
}
