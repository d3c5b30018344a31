// Stand-in for the Unity engine's Collider and BoxCollider: boxes aligned to the world axes.
namespace UnityEngine {
	/// <summary>A collision shape; every kind is treated as the world-axis box around its rotated, scaled box.</summary>
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The box in the object's local space.</summary>
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		[System.NonSerialized] Bounds cached;
		[System.NonSerialized] int cachedVersion;
		[System.NonSerialized] Vector3 cachedCenter, cachedSize;

		/// <summary>World box, cached until a transform or the local box changes.</summary>
		public Bounds bounds {
			get {
				if (cachedVersion == Transform.version && cachedCenter == LocalCenter && cachedSize == LocalSize) return cached;
				cachedVersion = Transform.version; cachedCenter = LocalCenter; cachedSize = LocalSize;
				return cached = WorldBox();
			}
		}

		Bounds WorldBox() {
			Transform t = transform;
			Vector3 e = Vector3.Scale(LocalSize, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
			Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(t.TransformPoint(LocalCenter), ext * 2f);
		}

		/// <summary>The body this collider moves with: on its object or a parent.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; (object)t != null; t = t.parentTransform) {
					Rigidbody b = t.go.GetComponent<Rigidbody>();
					if (b != null) return b;
				}
				return null;
			}
		}

		internal bool Live { get { return enabled && !destroyed && go.activeInHierarchy; } }
	}

	/// <summary>A box collider by centre and size in local space.</summary>
	public sealed class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}
}
