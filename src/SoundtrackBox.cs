/*
 * Shows a song's title and author on a panel that slides down 75 units, waits, slides back and
 * removes its object. FeedData fills the texts and starts the chain. Each LeanTween completion or
 * Invoke triggers the next step, 1.5 s each, about 4.5 s in all.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundtrackBox : MonoBehaviour {

	public GameObject panelObject;
	public Text textTitle;
	public Text textAuthor;

	private Vector3 panelInitialPosition;
	private Vector3 panelFinalPosition;

	private float timeMove = 1.5f;
	private float timeWait = 1.5f;
	private LeanTweenType tweenEase = LeanTweenType.easeInOutSine;

	private void Awake() {
		RectTransform _panelRT = panelObject.GetComponent<RectTransform> ();
		panelInitialPosition = _panelRT.localPosition;
		panelFinalPosition = new Vector3(panelInitialPosition.x, panelInitialPosition.y-75, panelInitialPosition.z);
	}

	public void FeedData(string _author, string _song) {
		textTitle.text = _song;
		textAuthor.text = _author;

		StartGoingDown ();
	}

	private void StartGoingDown() {
		LeanTween.moveLocal(panelObject, panelFinalPosition, timeMove).setEase(tweenEase).setOnComplete(StartWait);
	}

	private void StartWait() {
		// Invoke finds StartGoUp by its name string, so renaming that method breaks the return
		// trip.
		Invoke ("StartGoUp", timeWait);
	}

	private void StartGoUp() {
		LeanTween.moveLocal(panelObject, panelInitialPosition, timeMove).setEase(tweenEase).setOnComplete(DestroyMe);
	}

	private void DestroyMe() {
		Destroy (gameObject);
	}
}
