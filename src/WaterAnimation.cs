/*
 * Scrolls a material's main texture offset from zero by waterScroll per second, by default 0.1
 * along x and 0.05 along y.
 */
using UnityEngine;

public class WaterAnimation : MonoBehaviour {

	public Vector2 waterScroll = new Vector2(0.1f, 0.05f);
	public Material waterMaterial;
	private Vector2 waterActualScroll;

	void Awake()
	{
		this.waterActualScroll = Vector2.zero;
		this.waterMaterial.mainTextureOffset = this.waterActualScroll;
	}
	
	void Update()
	{
		this.waterActualScroll += waterScroll * Time.deltaTime;
		this.waterMaterial.mainTextureOffset = this.waterActualScroll;
	}
	
}
