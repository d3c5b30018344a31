/*
 * Fades the glow power of this object's shared material toward defaultValueGlow when both child
 * cubes have an unobstructed line to the camera, and toward zero otherwise. Awake caches the
 * material, the children and the fade rate, Start zeroes the power, and Update steps it each frame
 * while cameraTransform is set.
 */
using UnityEngine;

public class GarageGlowDetection : MonoBehaviour {

	public float defaultValueGlow = 0.2f;

	private Material glowMaterial;
	private float glowFade = 2.0f;

	private Transform myTransform;

	private Transform cubeLeft;
	private Transform cubeRight;

	public Transform cameraTransform;

	// debug
	private bool isLeftVisibleDebug;
	private bool isRightVisibleDebug;

	void Awake () {
		Renderer rend = gameObject.GetComponent<Renderer>();
		// A shared material means the glow change shows on every renderer using it.
		glowMaterial = rend.sharedMaterial;
		myTransform = gameObject.GetComponent<Transform>();
		// The fade rate scales with the target: with the default 0.2, glowFade becomes 0.4 per
		// second, so a full fade takes about 0.5 s.
		glowFade *= defaultValueGlow;

		cubeLeft = myTransform.Find("CubeLeft").GetComponent<Transform>();
		cubeRight = myTransform.Find("CubeRight").GetComponent<Transform>();
	}

	// Use this for initialization
	void Start () {
		glowMaterial.SetFloat("_MKGlowPower",0.0f);
	}
	
	// Update is called once per frame
	void Update () {

		if ( cameraTransform != null ) {
	
			bool leftVisible = false;
			bool rightVisible = false;

			// Linecast is true when any collider lies between the points, so a cube counts as
			// visible only with a clear path.
			if ( !Physics.Linecast(cubeLeft.position,cameraTransform.position) ) {
				leftVisible = true;
			} 
			
			if ( !Physics.Linecast(cubeRight.position,cameraTransform.position) ) {
				rightVisible = true;
			}
			
			isLeftVisibleDebug = leftVisible;
			isRightVisibleDebug = rightVisible;

			float glowActual = glowMaterial.GetFloat("_MKGlowPower");
			float glowEnd = 0.0f;

			if ( rightVisible && leftVisible ) {
				glowEnd = defaultValueGlow;
			} else {
				glowEnd = 0.0f;
			}

			if ( glowActual < glowEnd ) {
				glowActual += glowFade*Time.deltaTime;
			} else if ( glowActual > glowEnd ) {
				glowActual -= glowFade*Time.deltaTime;
			}
			// Clamping keeps the stepped value within 0 and defaultValueGlow.
			if ( glowActual > defaultValueGlow ) { glowActual = defaultValueGlow; }
			if ( glowActual < 0.0f ) { glowActual = 0.0f; }
            
			glowMaterial.SetFloat("_MKGlowPower",glowActual);
		}

	}
}
