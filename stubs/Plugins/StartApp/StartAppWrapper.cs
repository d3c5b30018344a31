// Stand-in for the StartApp ad network's StartAppWrapper: interstitials that fill while the device is online, and that the person may click.
using UnityEngine;

namespace StartApp {

	/// <summary>
	/// An ad request fills at once while the device is online (Engine.Online) and fails while it is
	/// offline. A loaded interstitial, when shown, is displayed and closed at once; one the person
	/// clicks (AdNetworkDevice.ClickNextInterstitial) is clicked and then closed on the next frame.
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
			adLoaded = Engine.Online;
			if (adLoaded) {
				listener.onReceiveAd();
			} else {
				listener.onFailedToReceiveAd();
			}
		}

		public static void showAd(AdDisplayListener listener) {
			if (!adLoaded) {
				Debug.Log("StartApp: no interstitial loaded");
				return;
			}
			adLoaded = false;
			Debug.Log("StartApp: interstitial shown");
			listener.adDisplayed();
			if (AdNetworkDevice.ClickNextInterstitial) {
				AdNetworkDevice.ClickNextInterstitial = false;
				PluginCallbacks.Later(() => {
					Debug.Log("StartApp: interstitial clicked");
					listener.adClicked();
					listener.adHidden();
				});
			} else {
				listener.adHidden();
			}
		}
	}
}
