/*
 * Spins this object endlessly about its local X axis, one turn per timeToRotate seconds.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour 
{
	public float timeToRotate = 5f;

	void Start () 
	{
		LeanTween.rotateAroundLocal(gameObject, Vector3.right, 360, timeToRotate).setLoopClamp();
	}
	
	void Update () 
	{
	
	}
}
