// Stand-in for Google Mobile Ads' banner view: every request fills; it shows at a position id until hidden.
using UnityEngine;

namespace GoogleMobileAds.Api {
	/// <summary>
	/// A banner that shows only once loaded; the position id is the game's (0 at the top).
	/// </summary>
	public class BannerView {
		private bool isLoaded;

		public BannerView(string _adUnitId) {
		}

		public void LoadAd() {
			isLoaded = true;
		}

		public void Show(int _positionID) {
			if (isLoaded)
				Debug.Log ("Admob: banner shown at " + _positionID);
		}

		public void Hide() {
			if (isLoaded)
				Debug.Log ("Admob: banner hidden");
		}

		public void Destroy() {
			if (isLoaded)
				Debug.Log ("Admob: banner removed");
			isLoaded = false;
		}
	}
}
