using UnityEngine;

/*!
* This script rotates a GameObject.
*/
public class RotateBehaviour : MonoBehaviour {
	/// <summary>
	/// Degrees per second on each axis, scaled by frame time so speed is frame-rate independent.
	/// </summary>
	public Vector3 RotationAmount;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//Rotates the GameObject.
		transform.Rotate(RotationAmount * Time.deltaTime);
	}
}
