// Stand-in for the Unity engine's Rigidbody: a body moved by its velocity on each fixed step.
using System;

namespace UnityEngine {
	/// <summary>Axes a body may not move or turn on.</summary>
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	/// <summary>Smoothing of a body's drawn pose (kept, nothing else).</summary>
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	/// <summary>How a body's collisions are swept (kept, nothing else).</summary>
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	/// <summary>Moves its object by velocity (and turns it by angularVelocity, radians/s) each fixed step, with gravity when useGravity, slowed by drag; constraints kept; no push-back.</summary>
	public sealed class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;

		/// <summary>A force applied over one fixed step.</summary>
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }

		/// <summary>A torque applied over one fixed step (unit inertia per mass).</summary>
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }

		internal void Move(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
			Transform t = transform;
			t.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
		}
	}
}
