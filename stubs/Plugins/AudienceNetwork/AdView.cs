// Stand-in for Facebook Audience Network's banner view: every request fills; it shows until disposed.
using UnityEngine;

namespace AudienceNetwork {
	/// <summary>
	/// A banner that shows only once loaded.
	/// </summary>
	public class AdView {
		private bool isLoaded;

		public AdView(string _placementID) {
		}

		public void LoadAd() {
			isLoaded = true;
		}

		public void Show() {
			if (isLoaded)
				Debug.Log ("AudienceNetwork: banner shown");
		}

		public void Dispose() {
			if (isLoaded)
				Debug.Log ("AudienceNetwork: banner removed");
			isLoaded = false;
		}
	}
}
