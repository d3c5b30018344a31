// Stand-in for the Unity engine's LayerMask: a bit mask of layers, and layer names.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A layer bit mask; NameToLayer gives the engine's built-in layers, and a fresh user layer (8 up) to each new name.</summary>
	public struct LayerMask {
		static readonly List<string> names = new List<string>();

		public int value;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		public static int NameToLayer(string layerName) {
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			while (names.Count < 8) names.Add(null);
			names.Add(layerName);
			return names.Count - 1;
		}

		internal static void Reset() {
			names.Clear();
			names.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null });
		}

		static LayerMask() { Reset(); }
	}
}
