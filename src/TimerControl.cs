using UnityEngine;


/// <summary>
/// class to manage the logic of the time bar in the race (Draw the bar, decrease the time and generate the checkpoints.
/// </summary>
public class TimerControl : MonoBehaviour {

    #region VARIABLE
    public RectTransform timeBackground;
	public RectTransform timeFront;

	private float actualTime;

    private GameObject playerObject;

    public GameObject prefabCheckpoint;

    //public variable
    public float timeMax = 100f;
	public float timeStarting = 50f;
	public float timeDecreaseMultiplier = 1f;
	public float timePerCheckPoint = 10f;

    public float distanceSpawnCheckpoint = 500f;
   
    #endregion

    #region METHODS

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake () {

		// The bar shows actualTime as a share of timeMax; with the defaults 50 of 100 it starts
		// half full.
		actualTime = timeStarting;

        timeFront.sizeDelta = new Vector2(Mathf.Lerp(0, timeBackground.sizeDelta.x, actualTime/timeMax), timeFront.sizeDelta.y);
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        playerObject = GameObject.Find("ObjectPlayer");

        // Start depends on the ObjectPlayer being found first, as the first checkpoint is placed
        // from the player position.
        GenerateCheckPoint();
    }

    /// <summary>
    /// Raises the late update event.
    /// </summary>
    void LateUpdate () {

		// Time drains at timeDecreaseMultiplier per second and stops at zero; with the defaults a
		// full bar empties in 100 seconds.
		actualTime = actualTime - timeDecreaseMultiplier * Time.deltaTime;

		if (actualTime < 0f)
		{
			actualTime = 0f;
		}

		timeFront.sizeDelta = new Vector2(Mathf.Lerp(0, timeBackground.sizeDelta.x, actualTime/timeMax), timeFront.sizeDelta.y);
       

    }

    /// <summary>
    /// Crosseds the check point.
    /// </summary>
    public void CrossedCheckPoint()
    {
        // Each checkpoint adds 10 by default, capped at timeMax, then the next one is spawned.
        actualTime += timePerCheckPoint;

        if (actualTime > timeMax)
        {
            actualTime = timeMax;
        }
        GenerateCheckPoint();
    }

    /// <summary>
    /// Generates the check point.
    /// </summary>
    private void GenerateCheckPoint()
    {
        // The checkpoint is placed 500 units ahead of the player along z at x 0 and height 3, so
        // the track must run along z.
        Vector3 positionSpawn = new Vector3(0f, 3f, playerObject.transform.position.z + distanceSpawnCheckpoint);

        Instantiate(prefabCheckpoint, positionSpawn, prefabCheckpoint.transform.rotation);
    }

    #endregion
}
