/*
 * Static helpers that log Google Analytics events through the component assigned in the inspector,
 * which Start copies into GAStatic. Every send is skipped unless PribevoEngine.isAnalytics is set.
 * Each event is category, action, label and value, where the value is 1 except for Facebook
 * invites, which pass the contact count.
 */
using UnityEngine;
public class PribevoEngineAnalytics : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;
	public static GoogleAnalyticsV4 GAStatic;
	private void Start() {
		// Sends made before this Start runs find GAStatic unset.
		GAStatic = googleAnalytics;
	}
	public static void SendAdAnalytic(AnalyticsCategory _category, AnalyticsAdPosition _position, AnalyticsAdProvider _provider) {
		if (PribevoEngine.isAnalytics) {
			GAStatic.LogEvent(_category.ToString(), _position.ToString(), _provider.ToString(), 1);
		}
	}
	public static void SendBehaviourGeneralAnalytic(AnalyticsBehaviourItem _item) {
		if (PribevoEngine.isAnalytics) {
			GAStatic.LogEvent(AnalyticsCategory.BehaviourInteraction.ToString(), AnalyticsBehaviourAction.General.ToString(), _item.ToString(), 1);
		}
	}
	public static void SendBehaviourFacebookAnalytic(AnalyticsBehaviourItem _item, int _contactsSent) {
		if (PribevoEngine.isAnalytics) {
			GAStatic.LogEvent(AnalyticsCategory.BehaviourInteraction.ToString(), AnalyticsBehaviourAction.General.ToString(), _item.ToString(), _contactsSent);
		}
	}
	public static void SendBehaviourGameAnalytic(AnalyticsBehaviourGame _item, int _itemIndex) {
		if (PribevoEngine.isAnalytics) {
			// The label joins the item name and the index, so index 3 gives the item name followed
			// by "_3".
			GAStatic.LogEvent(AnalyticsCategory.BehaviourInteraction.ToString(), AnalyticsBehaviourAction.GameStatistics.ToString(), _item.ToString() + "_" + _itemIndex.ToString(), 1);
		}
	}
	public static void SendOfferWallAnalytic(string _packageID) {
		if (PribevoEngine.isAnalytics) {
			GAStatic.LogEvent(AnalyticsCategory.BehaviourInteraction.ToString(), AnalyticsBehaviourAction.OfferWall.ToString(), _packageID, 1);
		}
	}
	public static void SendRateWindowAnalytic(AnalyticsBehaviourRateWindow _rateWindowEvent) {
		if (PribevoEngine.isAnalytics) {
			GAStatic.LogEvent(AnalyticsCategory.BehaviourInteraction.ToString(), AnalyticsBehaviourAction.RateWindow.ToString(), _rateWindowEvent.ToString(), 1);
		}
	}
}
