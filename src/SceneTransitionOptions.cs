/*
 * Carries the chosen car, the level setup and the AI tuning from one scene to the next on a
 * GameObject that survives scene loads. Other code writes these settings before a scene change and
 * reads them afterwards. Every member is a plain stored value with no checks. Awake keeps a single
 * tagged instance: one that finds another tagged object already present destroys itself, and the
 * survivor is kept with DontDestroyOnLoad.
 */
using UnityEngine;

public class SceneTransitionOptions : MonoBehaviour {

	#region player
	private int carIndex;

	public int CarIndex {
		get {
			return carIndex;
		}
		set {
			carIndex = value;
		}
	}


	private Color32 carColor;

	public Color32 CarColor {
		get {
			return this.carColor;
		}
		set {
			this.carColor = value;
		}
	}

	/// <summary>
	/// The player stat multipliers start at 1 until they are set.
	/// </summary>
	private float carAcceleration = 1f;

	public float CarAcceleration {
		get {
			return this.carAcceleration;
		}
		set {
			this.carAcceleration = value;
		}
	}

	private float carSpeed = 1f;

	public float CarSpeed {
		get {
			return this.carSpeed;
		}
		set {
			this.carSpeed = value;
		}
	}

	private float carArmor = 1f;

	public float CarArmor {
		get {
			return this.carArmor;
		}
		set {
			this.carArmor = value;
		}
	}

	private float carNitro = 1f;

	public float CarNitro {
		get {
			return this.carNitro;
		}
		set {
			this.carNitro = value;
		}
	}

	/// <summary>
	/// Array properties hand out the stored array itself, so writing into the returned array
	/// changes these options, while the setter swaps in a whole new array. The model colour grid
	/// starts as 4 by 2 zeros.
	/// </summary>
	private int[,] carModelColor = new int[4, 2];

	public int[,] CarModelColor {
		get {
			return this.carModelColor;
		}
		set {
			carModelColor = value;
		}
	}
	#endregion

	#region level
	public int levelIndex;
	public LevelMode levelMode;
	public LevelTheme[] levelTheme;
	public LevelDayTime levelDayTime;
	public LevelWeather levelWeather;
	public LevelTrafficWay levelTrafficWay;
	public LevelDifficulty levelDifficulty;
	public int levelTraffic;
	public int[] levelTime = new int[3];
	public int[] levelReward = new int[3];
	#endregion

	#region ai
	private float aiDifficulty;

	public float AiDifficulty {
		get {
			return this.aiDifficulty;
		}
		set {
			aiDifficulty = value;
		}
	}

	/// <summary>
	/// Each enemy stat array holds four entries until a setter replaces it.
	/// </summary>
	private float[] carEnemyAcceleration = new float[4];

	public float[] CarEnemyAcceleration {
		get {
			return this.carEnemyAcceleration;
		}
		set {
			carEnemyAcceleration = value;
		}
	}

	private float[] carEnemySpeed = new float[4];

	public float[] CarEnemySpeed {
		get {
			return this.carEnemySpeed;
		}
		set {
			carEnemySpeed = value;
		}
	}

	private float[] carEnemyArmor = new float[4];

	public float[] CarEnemyArmor {
		get {
			return this.carEnemyArmor;
		}
		set {
			carEnemyArmor = value;
		}
	}

	private float[] carEnemyNitro = new float[4];

	public float[] CarEnemyNitro {
		get {
			return this.carEnemyNitro;
		}
		set {
			carEnemyNitro = value;
		}
	}

	private float carEnemyNitroDelay;

	public float CarEnemyNitroDelay {
		get {
			return this.carEnemyNitroDelay;
		}
		set {
			carEnemyNitroDelay = value;
		}
	}
	#endregion

		/// <summary>
		/// Destroy takes effect at the end of the frame, so the duplicate still exists until then.
		/// </summary>
		private void Awake() {
			// Search for duplicate instances
			GameObject[] sceneTransitions = GameObject.FindGameObjectsWithTag ("SceneTransitionOptions");
			if (sceneTransitions.Length > 1) {
				// Delete yourself
				Destroy (gameObject);
			} else {
				DontDestroyOnLoad (gameObject);
			}
		}
}
