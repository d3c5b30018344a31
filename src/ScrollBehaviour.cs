using UnityEngine;

/*!
* This script scrolls the uv mapping of a GameObject's material for a "lava" effect.
*/
public class ScrollBehaviour : MonoBehaviour { 

	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f ); //Samples used for U and V (X and Y).
	public string textureName = "_MainTex"; //Texture slot that this will sample.
	public int materialIndex; //Index of the material to use in this effect.
	
	/// <summary>
	/// Keeps growing without wrapping; the accumulated offset is what gets applied each frame.
	/// </summary>
	Vector2 uvOffset = Vector2.zero; //We start with a (0, 0) offset.

	//The method in charge of updating the UVs is executed after everything in the frame has been updated.
	void LateUpdate() 
	{
		//This adds a little bit of U and V over time
		uvOffset += ( uvAnimationRate * Time.deltaTime );

		// The offset still advances while the renderer is disabled, so the texture jumps ahead
		// when it is re-enabled.
		if ( GetComponent<Renderer>().enabled )
		{
			// Renderer.materials returns per-renderer copies, so objects sharing the material do
			// not scroll. materialIndex must be below the material count.
			GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}
