// Stand-in for the StartApp ad network's StartAppWrapper: interstitials that always fill.
using UnityEngine;

namespace StartApp {

	/// <summary>
	/// Every ad request fills at once; a loaded interstitial, when shown, is displayed and closed at once.
	/// </summary>
	public static class StartAppWrapper {

		/// <summary>Told whether a requested ad arrived.</summary>
		public interface AdEventListener {
			void onReceiveAd();
			void onFailedToReceiveAd();
		}

		/// <summary>Told when a shown ad appears, closes or is clicked.</summary>
		public interface AdDisplayListener {
			void adHidden();
			void adDisplayed();
			void adClicked();
		}

		private static bool adLoaded;

		public static void loadAd(AdEventListener listener) {
			adLoaded = true;
			listener.onReceiveAd();
		}

		public static void showAd(AdDisplayListener listener) {
			if (!adLoaded) {
				Debug.Log("StartApp: no interstitial loaded");
				return;
			}
			adLoaded = false;
			Debug.Log("StartApp: interstitial shown");
			listener.adDisplayed();
			listener.adHidden();
		}
	}
}
