// Stand-in for the Unity engine's Material: named shader properties, kept and read back.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Keeps the colours, textures, floats, matrices and texture offsets set on it.</summary>
	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(string name) { this.name = name; }

		/// <summary>A copy with the same properties (what Renderer.material hands out).</summary>
		public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }

		T Get<T>(string key) { object v; return properties.TryGetValue(key, out v) ? (T)v : default(T); }

		public void SetColor(string property, Color value) { properties[property] = value; }
		public Color GetColor(string property) { return Get<Color>(property); }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return Get<float>(property); }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public void SetMatrix(string property, Matrix4x4 value) { properties[property] = value; }
		public void SetTextureOffset(string property, Vector2 offset) { properties[property + "_ST"] = offset; }
		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { properties["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_ST"); } set { properties["_MainTex_ST"] = value; } }
	}
}
