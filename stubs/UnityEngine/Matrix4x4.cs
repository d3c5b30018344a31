// Stand-in for the Unity engine's Matrix4x4: a 4x4 transform matrix (CubemapRotation hands one to a material).
namespace UnityEngine {
	/// <summary>A 4x4 matrix, row-major fields mRC.</summary>
	public struct Matrix4x4 {
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		/// <summary>Sets this to translation * rotation * scale.</summary>
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) {
			Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
			m00 = c0.x; m10 = c0.y; m20 = c0.z; m30 = 0;
			m01 = c1.x; m11 = c1.y; m21 = c1.z; m31 = 0;
			m02 = c2.x; m12 = c2.y; m22 = c2.z; m32 = 0;
			m03 = pos.x; m13 = pos.y; m23 = pos.z; m33 = 1;
		}
	}
}
