/*
 * Keeps the top bar's fuel display in step with TimeStampManager: each LateUpdate refreshes the
 * countdown text unless the fuel canvas is open, and the bars are redrawn only when the fuel count
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarBehaviour : MonoBehaviour {

	public GameObject[] fuelBars = new GameObject[10];

	public GameObject prefabFuelCanvas;

	public Text fuelTimeLeft;

	private int lastUpdateFuel;

	// Use this for initialization
	void Start () 
	{
		UpdateFuelImage();
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(!CanvasFuelBehaviour.IsOpen)
		{
			TimeStampManager.RetrieveTimeGift();
			this.fuelTimeLeft.text = TimeStampManager.RetrieveTimeFuel();
		}
		
		if(this.lastUpdateFuel != TimeStampManager.PlayerFuel)
		{
			this.UpdateFuelImage();
		}
	}

	private void UpdateFuelImage()
	{
		this.lastUpdateFuel = TimeStampManager.PlayerFuel;

		// Shows the first PlayerFuel bars; with fuel 3, bars 0 to 2 are active and the rest
		// hidden.
		for(int i = 0; i < fuelBars.Length; i++)
		{
			if(i<this.lastUpdateFuel)
				this.fuelBars[i].SetActive(true);
			else
				this.fuelBars[i].SetActive(false);
		}
	}
	public void OpenWindowPromotional()
	{
		GameObject.Instantiate(this.prefabFuelCanvas);
	}
}
