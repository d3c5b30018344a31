// Stand-in for the Unity engine's Physics: raycasts over world-axis boxes, and contact messages.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Casts rays against colliders' bounds; each fixed step moves the bodies and sends OnCollisionEnter/Exit and OnTriggerEnter.</summary>
	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>
		/// Unity's Physics.gravity can be set; here it is a fixed read-only value.
		/// </summary>
		public static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Collider, object> ids = new System.Runtime.CompilerServices.ConditionalWeakTable<Collider, object>();
		static int nextId;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Engine.colliders) {
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				// Only the collider's world-axis bounding box is tested, not its actual shape as
				// in Unity, so a ray can hit the empty corners of a sphere's or rotated box's
				// bounds.
				if (Cast(c.bounds, origin, d, out t) && t <= best) {
					best = t;
					hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }

		public static bool Linecast(Vector3 start, Vector3 end) {
			RaycastHit hit;
			return Raycast(start, end - start, out hit, (end - start).magnitude);
		}

		/// <summary>Slab test; a ray starting inside the box does not hit it, as in the engine.</summary>
		static bool Cast(Bounds b, Vector3 o, Vector3 d, out float t) {
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (di == 0f) { if (oi < l || oi > h) { t = 0; return false; } continue; }
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
			}
			t = tMin;
			return tMin <= tMax && tMin >= 0f;
		}

		/// <summary>One fixed step: move the bodies, then report colliders that started or stopped overlapping a body's colliders.</summary>
		internal static void Step() {
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody b in Engine.bodies.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Move(dt);
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Engine.colliders) if (c.Live) live.Add(c);
			int n = live.Count;
			Bounds[] box = new Bounds[n];
			Rigidbody[] body = new Rigidbody[n];
			for (int i = 0; i < n; i++) { box[i] = live[i].bounds; body[i] = live[i].attachedRigidbody; }
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < n; i++) {
				if ((object)body[i] == null) continue;
				for (int j = 0; j < n; j++) {
					if (i == j || ReferenceEquals(body[j], body[i]) || !box[i].Intersects(box[j])) continue;
					Collider a = live[i], c = live[j];
					int ia = Id(a), ic = Id(c);
					long key = ia < ic ? ((long)ia << 32) | (uint)ic : ((long)ic << 32) | (uint)ia;
					if (!now.ContainsKey(key)) now[key] = new KeyValuePair<Collider, Collider>(a, c);
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = touching;
			touching = now;
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
				if (!before.ContainsKey(p.Key)) Report(p.Value.Key, p.Value.Value, true);
			// Unlike Unity, triggers never get OnTriggerExit here, and no Stay messages are sent
			// for either kind of contact.
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in before)
				if (!now.ContainsKey(p.Key) && !p.Value.Key.isTrigger && !p.Value.Value.isTrigger) Report(p.Value.Key, p.Value.Value, false);
		}

		static int Id(Collider c) { return (int)ids.GetValue(c, k => ++nextId); }

		static void Report(Collider a, Collider b, bool enter) {
			if (a.isTrigger || b.isTrigger) {
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
				return;
			}
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 lo = new Vector3(System.Math.Max(ba.min.x, bb.min.x), System.Math.Max(ba.min.y, bb.min.y), System.Math.Max(ba.min.z, bb.min.z));
			Vector3 hi = new Vector3(System.Math.Min(ba.max.x, bb.max.x), System.Math.Min(ba.max.y, bb.max.y), System.Math.Min(ba.max.z, bb.max.z));
			// A single point at the centre of the overlap box replaces the real contact points
			// Unity computes.
			ContactPoint[] contacts = { new ContactPoint { point = (lo + hi) * 0.5f } };
			Vector3 va = Velocity(a), vb = Velocity(b);
			string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
			Send(a, message, new Collision { collider = b, relativeVelocity = vb - va, contacts = contacts });
			Send(b, message, new Collision { collider = a, relativeVelocity = va - vb, contacts = contacts });
		}

		static Vector3 Velocity(Collider c) { Rigidbody b = c.attachedRigidbody; return b == null ? Vector3.zero : b.velocity; }

		/// <summary>The message goes to the collider's object, and to its body's object when that is another one.</summary>
		static void Send(Collider c, string message, object arg) {
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			Engine.SendMessage(c.gameObject, message, arg);
			Rigidbody b = c.attachedRigidbody;
			if (b != null && !ReferenceEquals(b.gameObject, c.gameObject)) Engine.SendMessage(b.gameObject, message, arg);
		}

		internal static void Reset() { touching.Clear(); }
	}
}
