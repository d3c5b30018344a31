// Stand-in for the Unity engine's Camera: a pinhole camera that keeps its field of view.
namespace UnityEngine {
	/// <summary>A pinhole camera; Camera.main is the first active, enabled one tagged "MainCamera".</summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView = 60f;

		public static Camera main {
			get {
				foreach (GameObject g in Engine.objects) {
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>The ray from the camera through a screen point (pixels, origin bottom-left; vertical field of view).</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			float h = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f), aspect = (float)Screen.width / Screen.height;
			Vector3 d = new Vector3((p.x / Screen.width * 2f - 1f) * h * aspect, (p.y / Screen.height * 2f - 1f) * h, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
	}
}
