/*
 * Lays tyre marks and smoke behind the player's car during a marking run. StartMarking begins a
 * run only above the speed threshold, placing the first mark and starting the smoke. Update fills
 * the gap since the last mark with evenly spaced marks. It ends the run after 90 units along z or
 * once speed falls below the threshold. Each mark is destroyed two seconds after it is placed.
 */
using UnityEngine;

public class WheelMarksScript : MonoBehaviour {
	
	private float distanceBetweenMarks = 1.1f;
	public GameObject wheelMarkPrefab;
	
	private Vector3 initialPositionMark;
	private Vector3 lastPositionMark;
	
	private bool isMarking;
	
	private GameObject playerObject;
	private PlayerControl playerControl;
	public ParticleSystem[] smokeTrail = new ParticleSystem[2];
	
	private float minSpeedForMark = 30f;
	private float maxDistanceForMark = 90f;
	
	public bool IsMarking
	{
		get {
			return this.isMarking;
		}
	}
	void Start () 
	{
		this.playerObject = GameObject.Find("ObjectPlayer");
		this.playerControl = this.playerObject.GetComponent<PlayerControl>();
		
		this.isMarking = false;
	}
	void Update()
	{
		if(this.isMarking)
		{
			// Speed is SpeedTravel divided by 1.5 here and in StartMarking, so with the threshold
			// of 30 a run needs SpeedTravel above 45.
			float actualSpeed = this.playerControl.SpeedTravel/1.5f;
			if(this.gameObject.transform.position.z - this.initialPositionMark.z >= this.maxDistanceForMark || actualSpeed < this.minSpeedForMark)
				this.StopMarking();
			else
			{
				float actualDistance = Vector3.Distance(this.gameObject.transform.position, this.lastPositionMark);
				
				if(actualDistance >= this.distanceBetweenMarks)
				{
					// Truncation sets the mark count and the step spreads the gap over it: a gap
					// of 2.5 with spacing 1.1 gives 2 marks, 1.25 apart. SetMark moves
					// lastPositionMark, so each pass steps on from the previous mark.
					int howManyMileStones = (int)(actualDistance / this.distanceBetweenMarks);
					
					Vector3 distanceBetweenPerMark = (this.gameObject.transform.position - this.lastPositionMark) / howManyMileStones;
					
					for(int i=0;i<howManyMileStones;i++)
					{
						Vector3 originMileStone = this.lastPositionMark + distanceBetweenPerMark;
						
						this.SetMark(originMileStone);
					}
				}
			}
		}
	}
	
	public void StartMarking()
	{
		float actualSpeed = this.playerControl.SpeedTravel/1.5f;
		if(actualSpeed > this.minSpeedForMark)
		{
			this.initialPositionMark = this.gameObject.transform.position;
			this.SetMark(this.initialPositionMark);
			this.isMarking = true;
			
			for(int i=0;i<smokeTrail.Length;i++)
				this.smokeTrail[i].Play();
		}
	}
	
	public void StopMarking()
	{
		this.isMarking = false;
		for(int i=0;i<smokeTrail.Length;i++)
			this.smokeTrail[i].Stop();
		
	}
	
	private void SetMark(Vector3 _positionToPlace)
	{
		this.lastPositionMark = _positionToPlace;
		
		GameObject instantiated = Instantiate(this.wheelMarkPrefab, this.lastPositionMark + new Vector3(0,0,0), this.wheelMarkPrefab.transform.rotation) as GameObject;
		Destroy (instantiated,2f);
	}
}
