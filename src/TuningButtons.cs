/*
 * A clickable tuning part. On click it forwards its buttonIndex and collider center to
 * TuningButtonsFather, but only when painting is not selected and IsEnabled is true.
 * TuningButtonsFather sets IsEnabled and swaps its material through MyRenderer.
 */
using UnityEngine;

public class TuningButtons : MonoBehaviour {

	public int buttonIndex; // 0:speed,1:acceleration,2:handling,3:nitro
	public TuningButtonsFather tuningButtonsFather;
	public GarageTuningController garageTuningController;

	private bool isEnabled;
	private Transform myTransform;
	private BoxCollider myCollider;
	private Renderer myRenderer;

	public Renderer MyRenderer {get {return myRenderer;}}
	
	public bool IsEnabled {
		get {return isEnabled;}
		set {isEnabled = value;}
	}
	
	void Awake () {
		myTransform = gameObject.GetComponent<Transform>();
		myCollider = gameObject.GetComponent<BoxCollider>();
		myRenderer = gameObject.GetComponent<Renderer>();
	}


	void OnMouseDown () {
		if ( !garageTuningController.IsPaintingSelected && isEnabled ) {
			tuningButtonsFather.SelectedButton(buttonIndex, myCollider.bounds.center);
		}
	}
	
}
