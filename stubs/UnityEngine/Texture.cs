// Stand-in for the Unity engine's Texture, Texture2D, Cubemap and Sprite: images known by name and size.
namespace UnityEngine {
	/// <summary>An image; only its size is known.</summary>
	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>A 2D image of a given size.</summary>
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
	}

	/// <summary>A six-sided environment image (the skyboxes).</summary>
	public sealed class Cubemap : Texture {
		public Cubemap() { name = ""; }
	}

	/// <summary>A part of a texture used as a 2D picture.</summary>
	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public Sprite() { name = ""; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { name = texture.name, texture = texture, rect = rect };
		}
	}
}
