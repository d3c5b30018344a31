// Stand-in for the Unity engine's Random: seedable random numbers (System.Random underneath, so runs repeat).
namespace UnityEngine {
	/// <summary>Random numbers; Range(int,int) excludes max, Range(float,float) includes it.</summary>
	public static class Random {
		static System.Random rng = new System.Random();

		/// <summary>Restarts the sequence from a seed.</summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)(rng.Next(0x1000001) / (double)0x1000000 * (max - min)); }

		internal static void Reset() { rng = new System.Random(); }
	}
}
