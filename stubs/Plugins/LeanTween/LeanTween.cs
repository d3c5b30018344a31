// Stand-in for the LeanTween tweening library: the tweens the game's scripts start, run on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts and cancels tweens; a hidden object made on first use advances them every frame by
/// Time.deltaTime. Tweens of destroyed objects are dropped.
/// </summary>
public static class LeanTween {

	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static LeanTweenRunner runner;

	public static LTDescr move(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = t.position, r => t.position = from + (to - from) * r);
	}

	public static LTDescr move(RectTransform rect, Vector3 to, float time) {
		Vector3 from = Vector3.zero;
		return Add(rect.gameObject, time, () => from = rect.anchoredPosition3D, r => rect.anchoredPosition3D = from + (to - from) * r);
	}

	public static LTDescr moveY(GameObject go, float to, float time) {
		Transform t = go.transform;
		return MoveCoordinate(go, to, time, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z));
	}

	public static LTDescr moveZ(GameObject go, float to, float time) {
		Transform t = go.transform;
		return MoveCoordinate(go, to, time, () => t.position.z, v => t.position = new Vector3(t.position.x, t.position.y, v));
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = t.localPosition, r => t.localPosition = from + (to - from) * r);
	}

	public static LTDescr moveLocalX(GameObject go, float to, float time) {
		Transform t = go.transform;
		return MoveCoordinate(go, to, time, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z));
	}

	/// <summary>Moves one coordinate from where it is when the tween starts to the given value.</summary>
	private static LTDescr MoveCoordinate(GameObject go, float to, float time, Func<float> get, Action<float> set) {
		float from = 0f;
		return Add(go, time, () => from = get(), r => set(from + (to - from) * r));
	}

	/// <summary>
	/// Follows a Catmull-Rom curve through path[1]..path[n-2] (the first and last points only shape
	/// the ends), each stretch taking time in proportion to its length.
	/// </summary>
	public static LTDescr moveSplineLocal(GameObject go, Vector3[] path, float time) {
		Transform t = go.transform;
		Vector3[] p = (Vector3[])path.Clone();
		int segments = p.Length - 3;
		float[] ends = new float[segments];
		float total = 0f;
		for (int i = 0; i < segments; i++) {
			total += (p[i + 2] - p[i + 1]).magnitude;
			ends[i] = total;
		}
		return Add(go, time, () => {}, r => {
			float d = r * total;
			int i = 0;
			while (i < segments - 1 && d > ends[i]) {
				i++;
			}
			float start = i == 0 ? 0f : ends[i - 1];
			float u = ends[i] > start ? (d - start) / (ends[i] - start) : 1f;
			float u2 = u * u, u3 = u2 * u;
			t.localPosition = 0.5f * ((2f * p[i + 1]) + (p[i + 2] - p[i]) * u
				+ (2f * p[i] - 5f * p[i + 1] + 4f * p[i + 2] - p[i + 3]) * u2
				+ (3f * p[i + 1] - p[i] - 3f * p[i + 2] + p[i + 3]) * u3);
		});
	}

	/// <summary>Turns the euler angles to the given ones, each axis the short way round.</summary>
	public static LTDescr rotate(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		Vector3 from = Vector3.zero, end = Vector3.zero;
		return Add(go, time, () => {
			from = t.eulerAngles;
			end = new Vector3(Closest(from.x, to.x), Closest(from.y, to.y), Closest(from.z, to.z));
		}, r => t.eulerAngles = from + (end - from) * r);
	}

	/// <summary>Turns the object by degrees about a world axis through its own position.</summary>
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time) {
		Transform t = go.transform;
		Quaternion from = Quaternion.identity;
		return Add(go, time, () => from = t.rotation, r => t.rotation = Quaternion.AngleAxis(degrees * r, axis) * from);
	}

	/// <summary>Turns the object by degrees about one of its own axes.</summary>
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time) {
		Transform t = go.transform;
		Quaternion from = Quaternion.identity;
		return Add(go, time, () => from = t.localRotation, r => t.localRotation = from * Quaternion.AngleAxis(degrees * r, axis));
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = t.localScale, r => t.localScale = from + (to - from) * r);
	}

	/// <summary>Stops every tween of the object where it is, without their completion calls.</summary>
	public static void cancel(GameObject go) {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.target == go) {
				d.dead = true;
				tweens.Remove(d);
			}
		}
	}

	/// <summary>Stops every tween; with callComplete their completion calls run.</summary>
	public static void cancelAll(bool callComplete) {
		LTDescr[] all = tweens.ToArray();
		tweens.Clear();
		foreach (LTDescr d in all) {
			d.dead = true;
			if (callComplete && d.onComplete != null) {
				d.onComplete();
			}
		}
	}

	internal static void Advance(float dt) {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.dead) {
				continue;
			}
			if (d.target == null) {
				d.dead = true;
				tweens.Remove(d);
			} else if (d.Step(dt)) {
				d.dead = true;
				tweens.Remove(d);
				if (d.onComplete != null) {
					d.onComplete();
				}
			}
		}
	}

	private static LTDescr Add(GameObject go, float time, Action start, Action<float> apply) {
		if (runner == null) {
			GameObject holder = new GameObject("~LeanTween");
			runner = holder.AddComponent<LeanTweenRunner>();
			UnityEngine.Object.DontDestroyOnLoad(holder);
		}
		LTDescr d = new LTDescr(go, time, start, apply);
		tweens.Add(d);
		return d;
	}

	private static float Closest(float from, float to) {
		float d = (to - from) % 360f;
		if (d > 180f) {
			d -= 360f;
		} else if (d < -180f) {
			d += 360f;
		}
		return from + d;
	}
}
