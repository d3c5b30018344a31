// Stand-in for the Unity engine's Collision and ContactPoint: what OnCollisionEnter/Exit receive.
namespace UnityEngine {
	/// <summary>A point where two colliders touch.</summary>
	public struct ContactPoint {
		public Vector3 point { get; internal set; }
	}

	/// <summary>The other side of a collision, seen from the object receiving the message.</summary>
	public sealed class Collision {
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		/// <summary>The other body's velocity minus this one's.</summary>
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}
}
