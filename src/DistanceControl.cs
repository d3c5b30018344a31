/*
 * Drives the race distance bar by placing the player's and AI cars' markers along this object's
 * width according to their world z between PositionStartRace and PositionFinishRace, and ranks the
 * cars by z. TotalAIPlayers and both race positions must be set before Start runs, and equal start
 * and finish values leave the bar inactive. While the game is not ended, each LateUpdate gets the
 * order from CalculatePositions, sets each AI's place sprite and the player's "place/total" text,
 * then calls SetCarsPositions to move the markers. FinishedPanning reveals the per-AI sprites, and
 * FinishedRace stores the final order in SituationRaceFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// class to manage the logic of the distance bar in the race (show the personal position and the enemies distance).
/// </summary>
public class DistanceControl : MonoBehaviour {

	#region VARIABLE

    /// <summary>
    /// Set in Awake; its width, minus the marker width, gives the bar's usable length.
    /// </summary>
    private RectTransform backgroundRectTransform;
    public RectTransform playerRectTransform;

    private int totalAIPlayers;
    /// <summary>
    /// World z values that map to the left and right ends of the bar.
    /// </summary>
    private float positionStartRace;
    private float positionFinishRace;

    private Transform playerTransform;
    private Transform[] aiTransform;

    public Text textRacePosition;

    /// <summary>
    /// Renderers on each AI's child objects, hidden in Start until FinishedPanning enables them.
    /// </summary>
    private SpriteRenderer[] aiImagePosition;
    private SpriteRenderer[] aiArrowImage;
    private bool isRankingActivated;
    private bool isGPSActivated;

    /// <summary>
    /// Indexed by zero-based race place, and CalculatePositions yields totalAIPlayers + 1 places.
    /// </summary>
    public Sprite[] spritesPositions = new Sprite[5];

    /// <summary>
    /// Empty until FinishedRace stores the order there, front to back, with -1 for the player.
    /// </summary>
    private List<int> situationRaceFinished = new List<int>();
    
    /// <summary>
    /// Bar markers, index i matching the object named "ObjectAI_" + i; Start destroys the entries
    /// beyond totalAIPlayers.
    /// </summary>
    public RectTransform[] aiRectTransform = new RectTransform[2];

    #endregion

    #region PROPERTIES
    
	public int TotalAIPlayers {
		get {
			return this.totalAIPlayers;
		}
		set {
			totalAIPlayers = value;
		}
	}

	public float PositionStartRace {
		get {
			return this.positionStartRace;
		}
		set {
			positionStartRace = value;
		}
	}

	public float PositionFinishRace {
		get {
			return this.positionFinishRace;
		}
		set {
			positionFinishRace = value;
		}
	}

	public List<int> SituationRaceFinished {
		get {
			return this.situationRaceFinished;
		}
	}

	#endregion

    #region METHODS

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake () {
        backgroundRectTransform = gameObject.GetComponent<RectTransform>();
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Equal values would make the divisor in SetCarsPositions zero, so the bar and the ranking
        // both stay off.
        if (positionStartRace != positionFinishRace)
        {
			isGPSActivated = true;

			playerTransform = GameObject.FindWithTag("Player").transform;


			if (totalAIPlayers > 0)
			{
				isRankingActivated = true;

				aiTransform = new Transform[totalAIPlayers];
				aiImagePosition = new SpriteRenderer[totalAIPlayers];
				aiArrowImage = new SpriteRenderer[totalAIPlayers];

				for (int i = 0; i < totalAIPlayers; i++)
				{
					// The AI objects are found by name as ObjectAI_0, ObjectAI_1, and so on, and
					// each arrow takes its bar marker's Image color.
					aiTransform[i] = GameObject.Find("ObjectAI_" + i.ToString()).transform;
					aiImagePosition[i] = aiTransform[i].FindChild("PositionSprite").GetComponent<SpriteRenderer>();
					aiArrowImage[i] = aiTransform[i].FindChild("PositionArrowSprite").GetComponent<SpriteRenderer>();

					Color color = aiRectTransform[i].gameObject.GetComponent<Image>().color;

					aiArrowImage[i].color = color;

					aiArrowImage[i].enabled = false;
					aiImagePosition[i].enabled = false;
				}


			}
			else
			{
				isRankingActivated = false;

				textRacePosition.text = string.Empty;
			}

			// This also runs with no AI, so every marker is destroyed; with 1 AI and 2 markers,
			// only index 1 is destroyed.
			for (int i = 0; i < aiRectTransform.Length; i++)
			{
				if (i >= totalAIPlayers)
				{
					Destroy(aiRectTransform[i].gameObject);
				}
			}
        }
        
    }

	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate () {

		if(!GamePlayController.IsGameEnded)
		{
			if (isRankingActivated)
			{
				//Ranking code
				List<int> carPositions = CalculatePositions();

				for (int i = 0; i < carPositions.Count; i++)
				{
					// -1 marks the player, so i + 1 is the player's place: second of 3 cars gives
					// "2/3".
					if (carPositions[i] != -1)
					{
						aiImagePosition[carPositions[i]].sprite = spritesPositions[i];
					}
					else
					{
						textRacePosition.text = (i + 1).ToString() + "/" + (totalAIPlayers + 1).ToString();

					}
				}
			}

            if (isGPSActivated)
            {
                SetCarsPositions();
            }
        }
	}

    /// <summary>
    /// Sets the cars positions.
    /// </summary>
    private void SetCarsPositions()
    {
        // Subtracting the marker width keeps the marker's right edge inside the background.
        float maxX = backgroundRectTransform.sizeDelta.x - playerRectTransform.sizeDelta.x;

        if (playerTransform.position.z < positionFinishRace)
        {
            // Start 0, finish 1000, z 250, width 500, marker 20: maxX is 480, t is 0.25, x is 120.
            // Lerp clamps t, so a car behind the start stays at 0. At or past the finish the
            // marker is no longer moved and keeps its last x.
            playerRectTransform.anchoredPosition3D = new Vector3(Mathf.Lerp(0, maxX, (playerTransform.position.z - positionStartRace) / (positionFinishRace - positionStartRace)), 0f, 0f);
        }

        if (isRankingActivated)
        {
            for (int i = 0; i < aiTransform.Length; i++)
            {
                if (aiTransform[i].position.z < positionFinishRace)
                {
                    aiRectTransform[i].anchoredPosition3D = new Vector3(Mathf.Lerp(0, maxX, (aiTransform[i].position.z - positionStartRace) / (positionFinishRace - positionStartRace)), 0f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Calculates the positions.
    /// </summary>
    /// <returns>The positions.</returns>
    public List<int> CalculatePositions()
    {

        List<float> positions = new List<float>();
        List<int> indices = new List<int>();
        List<int> positionsIndices = new List<int>();

        for (int i = 0; i < aiTransform.Length; i++)
        {
            positions.Add(aiTransform[i].position.z);
            indices.Add(i);
        }

        bool playerPositionSettedUp = false;

        // Selection by descending z: each pass takes the furthest remaining AI, a later index
        // winning ties. Example: AI z [100, 300] with the player at 200 gives [1, -1, 0].
        do
        {
            float maxPosition = -8000f;
            int indexMaxPosition = 0;

            for (int i = 0; i < positions.Count; i++)
            {
                if (positions[i] >= maxPosition)
                {
                    maxPosition = positions[i];
                    indexMaxPosition = indices[i];
                }
            }

            // The player goes in only when strictly ahead of the best remaining AI, so an equal z
            // ranks the AI first. Once no AI remain, -8000 is the value to beat.
            if(playerTransform.position.z > maxPosition && !playerPositionSettedUp)
            {
                maxPosition = playerTransform.position.z;
                indexMaxPosition = -1;
                playerPositionSettedUp = true;
            }

            positionsIndices.Add(indexMaxPosition);

            // When the player was taken this pass, the AI stays in the lists for the next pass.
            if(indexMaxPosition >= 0)
            {
                for (int i = 0; i < indices.Count; i++)
                {
                    if (indices[i] == indexMaxPosition)
                    {
                        positions.RemoveAt(i);
                        indices.RemoveAt(i);
                        i--;
                    }
                }
            }
            

        } while (positions.Count > 0 || !playerPositionSettedUp);



        return positionsIndices;
    }

    /// <summary>
    /// Finisheds the panning.
    /// </summary>
    public void FinishedPanning()
    {
        // The arrays exist only when ranking was set up in Start.
        if (isRankingActivated)
        {
            for (int i = 0; i < aiImagePosition.Length; i++)
            {
                aiImagePosition[i].enabled = true;
                aiArrowImage[i].enabled = true;
            }
        }

    }

    /// <summary>
    /// Finisheds the race.
    /// </summary>
    public void FinishedRace()
    {
        situationRaceFinished = CalculatePositions();
    }
    #endregion
}
