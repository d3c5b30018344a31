using UnityEngine;

public class CubemapRotation : MonoBehaviour {

	//Rotation variables
	private float acumY; //Accumulated rotation angle
	private float speedY = 5.0f; //Speed of the motion

	//Renderer
	private Renderer myRenderer;

	// Use this for initialization
	void Awake () => myRenderer = gameObject.GetComponent<Renderer> ();

	//Main Method
	void Update () {

		//Rotation
		acumY += speedY * Time.deltaTime;
		// Turns about the X axis only; acumY is never wrapped and Euler accepts angles past 360.
		Quaternion qRot = Quaternion.Euler (acumY, 0, 0);
		Matrix4x4 m;
		m = new Matrix4x4();
		m.SetTRS (Vector3.zero, qRot, new Vector3(1,1,1));
		// The shader must expose a matrix named _Rotation. Renderer.material gives this renderer
		// its own material instance.
		myRenderer.material.SetMatrix ("_Rotation", m);
	}
}
