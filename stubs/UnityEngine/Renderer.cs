// Stand-in for the Unity engine's Renderer, MeshRenderer and SpriteRenderer: keep their materials, sprite and colour.
namespace UnityEngine {
	/// <summary>Draws nothing; keeps its materials. material/materials hand out this renderer's own copies, as the engine does.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material[] shared = new Material[1];
		[System.NonSerialized] bool ownCopies;

		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; ownCopies = false; } }

		public Material material { get { return materials.Length > 0 ? materials[0] : null; } }

		public Material[] materials {
			get {
				if (!ownCopies) {
					for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]);
					ownCopies = true;
				}
				return shared;
			}
		}
	}

	/// <summary>A mesh's renderer.</summary>
	public sealed class MeshRenderer : Renderer { }

	/// <summary>A 2D sprite's renderer: keeps its sprite and colour.</summary>
	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
}
