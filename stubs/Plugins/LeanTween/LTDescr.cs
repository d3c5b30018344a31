// Stand-in for LeanTween's LTDescr: one running tween and its settings.
using System;
using UnityEngine;

/// <summary>
/// One tween: reads its start value on its first frame, then applies the eased progress each frame.
/// </summary>
public class LTDescr {

	internal GameObject target;
	internal bool dead;
	private float time;
	private float passed;
	private bool started;
	private bool reverse;
	private int loop;	// 0 once, 1 clamp (restart), 2 ping-pong
	private LeanTweenType ease = LeanTweenType.linear;
	private Action start;
	private Action<float> apply;
	internal Action onComplete;

	internal LTDescr(GameObject target, float time, Action start, Action<float> apply) {
		this.target = target;
		this.time = time;
		this.start = start;
		this.apply = apply;
	}

	public LTDescr setEase(LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	public LTDescr setLoopPingPong() {
		loop = 2;
		return this;
	}

	public LTDescr setLoopClamp() {
		loop = 1;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete) {
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>Moves the tween on by dt seconds; true once it has ended.</summary>
	internal bool Step(float dt) {
		if (!started) {
			started = true;
			start();
		}
		passed += dt;
		if (loop == 0 || time <= 0f) {
			bool done = time <= 0f || passed >= time;
			apply(Ease(ease, done ? 1f : passed / time));
			return done && loop == 0;
		}
		while (passed >= time) {
			passed -= time;
			if (loop == 2) {
				reverse = !reverse;
			}
		}
		float ratio = passed / time;
		apply(Ease(ease, reverse ? 1f - ratio : ratio));
		return false;
	}

	private static float Ease(LeanTweenType type, float t) {
		switch (type) {
			case LeanTweenType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeOutQuart:
				return 1f - (float)Math.Pow(1f - t, 4);
			case LeanTweenType.easeInOutSine:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f) {
					return t <= 0f ? 0f : 1f;
				}
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
			case LeanTweenType.easeInOutBounce:
				return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
			// Ease types not listed here fall back to linear progress in this stub, unlike
			// LeanTween, which gives each of its ease types its own curve.
			default:
				return t;
		}
	}

	private static float OutBounce(float t) {
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) {
			return n * t * t;
		} else if (t < 2f / d) {
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		} else if (t < 2.5f / d) {
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
