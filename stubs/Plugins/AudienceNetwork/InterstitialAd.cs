// Stand-in for Facebook Audience Network's interstitial: a request fills while the device is online, and a shown ad is closed at once.
using UnityEngine;

namespace AudienceNetwork {
	/// <summary>
	/// One full-screen ad: LoadAd fills it and calls InterstitialAdDidLoad while the device is online
	/// (Engine.Online); Show shows it once and calls InterstitialAdDidClose as the person closes it.
	/// </summary>
	public class InterstitialAd {
		public System.Action InterstitialAdDidLoad;
		public System.Action InterstitialAdDidClose;
		private bool isLoaded;

		public InterstitialAd(string _placementID) {
		}

		public void LoadAd() {
			isLoaded = Engine.Online;
			if (isLoaded && InterstitialAdDidLoad != null)
				InterstitialAdDidLoad ();
		}

		public void Show() {
			if (isLoaded) {
				isLoaded = false;
				Debug.Log ("AudienceNetwork: interstitial shown");
				if (InterstitialAdDidClose != null)
					InterstitialAdDidClose ();
			}
		}

		public void Dispose() {
			isLoaded = false;
		}
	}
}
