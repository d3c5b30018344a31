// Stand-in for Google Mobile Ads' interstitial: a request fills while the device is online, and a shown ad is closed at once.
using UnityEngine;

namespace GoogleMobileAds.Api {
	/// <summary>
	/// One full-screen ad: LoadAd fills it while the device is online (Engine.Online), Show shows it
	/// once and fires OnAdClosed as the person closes it.
	/// </summary>
	public class InterstitialAd {
		public event System.Action OnAdClosed;
		private bool isLoaded;

		public InterstitialAd(string _adUnitId) {
		}

		public void LoadAd() {
			isLoaded = Engine.Online;
		}

		public bool IsLoaded() {
			return isLoaded;
		}

		public void Show() {
			if (isLoaded) {
				isLoaded = false;
				Debug.Log ("Admob: interstitial shown");
				if (OnAdClosed != null)
					OnAdClosed ();
			}
		}

		public void Destroy() {
			isLoaded = false;
		}
	}
}
