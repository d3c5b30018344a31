// Stand-in for the Unity engine's Ray and RaycastHit: a cast line and what it hit.
namespace UnityEngine {
	/// <summary>A half-line from an origin in a direction.</summary>
	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	/// <summary>The nearest collider a ray hit, where and how far.</summary>
	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }

		/// <summary>The hit body's transform, or the collider's when it has no body.</summary>
		public Transform transform { get { Rigidbody b = collider.attachedRigidbody; return b != null ? b.transform : collider.transform; } }
	}
}
