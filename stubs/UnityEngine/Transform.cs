// Stand-in for the Unity engine's Transform: position, rotation and scale in a parent-child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Local pose relative to the parent; world values are worked out through the parents.</summary>
	public class Transform : Component, IEnumerable {
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		/// <summary>Goes up on every change of any pose or parent (colliders' cached bounds compare with it).</summary>
		internal static int version = 1;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; version++; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; version++; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; version++; } }

		public Vector3 position {
			get { return (object)parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPosition = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return (object)parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotation = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return (object)parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		/// <summary>Setting it turns the object the shortest way so that its x axis points along the value.</summary>
		public Vector3 right {
			get { return rotation * Vector3.right; }
			set {
				Vector3 from = right, to = value.normalized, axis = Vector3.Cross(from, to);
				float angle = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(from, to), -1f, 1f)) * Mathf.Rad2Deg;
				if (axis.sqrMagnitude < 1e-10f) axis = angle > 90f ? up : Vector3.up;
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
			}
		}
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
			return (object)parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = (object)parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
			return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }


		// ---- hierarchy ----

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			version++;
			if ((object)p != null) {
				p.children.Add(this);
				if (p.go.prefab && !go.prefab) Engine.MakePrefab(go);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		/// <summary>The descendant at a path of child names "a/b", inactive ones included.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		// ---- movement ----

		/// <summary>Turns by Euler angles about the object's own axes.</summary>
		public void Rotate(Vector3 eulers) { localRotation = localRotationValue * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) { position += rotation * translation; }
	}
}
