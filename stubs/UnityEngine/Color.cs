// Stand-in for the Unity engine's Color and Color32: RGBA colours as floats and as bytes.
namespace UnityEngine {
	/// <summary>An RGBA colour with components 0..1.</summary>
	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	/// <summary>An RGBA colour with byte components.</summary>
	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32(Color c) {
			return new Color32((byte)System.Math.Round(Mathf.Clamp01(c.r) * 255f), (byte)System.Math.Round(Mathf.Clamp01(c.g) * 255f), (byte)System.Math.Round(Mathf.Clamp01(c.b) * 255f), (byte)System.Math.Round(Mathf.Clamp01(c.a) * 255f));
		}
	}
}
