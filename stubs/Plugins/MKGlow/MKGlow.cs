// Stand-in for the MKGlow image effect: a camera component that draws nothing here.
using UnityEngine;

namespace MKGlowSystem {

	/// <summary>
	/// The glow effect on a camera; rendering is not simulated, so it holds nothing.
	/// </summary>
	public class MKGlow : MonoBehaviour {
	}
}
