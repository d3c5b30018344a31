/*
 * A clickable color swatch: while painting is selected, a click passes its colorIndex and lock
 * state to PaintObjectScript.SelectColor, and UpdateLock shows or hides the lock object to match
 * IsLocked.
 */
using UnityEngine;

public class ColorButtons : MonoBehaviour {

	public int colorIndex;
	public PaintObjectScript paintObjectScript;
	public GarageTuningController garageTuningController;

	private bool isLocked;
	public GameObject lockObject;

	public bool IsLocked {
		get {return isLocked;}
		set {isLocked = value;}
	}
	
	// Use this for initialization
	void Start () {
	
	}

	public void UpdateLock () {
		if ( isLocked ) {
			lockObject.SetActive(true);
		} else {
			lockObject.SetActive(false);		
		}
	}

	void OnMouseDown () {
		if ( garageTuningController.IsPaintingSelected ) {
			paintObjectScript.SelectColor(colorIndex, isLocked);
		}
	}
	
}
