// Stand-in for LeanTween's hidden updater object: advances every tween once a frame.
using UnityEngine;

/// <summary>
/// Component on the hidden "~LeanTween" object; its Update moves all tweens on by the frame's time.
/// </summary>
public class LeanTweenRunner : MonoBehaviour {

	private void Update() {
		LeanTween.Advance(Time.deltaTime);
	}
}
