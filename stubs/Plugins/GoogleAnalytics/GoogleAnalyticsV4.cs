// Stand-in for Google Analytics' GoogleAnalyticsV4 component: keeps and prints each event.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends events; each is kept in Events as "category/action/label/value" and printed.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour {

	/// <summary>Every event logged in this run, oldest first, as "category/action/label/value".</summary>
	public static readonly List<string> Events = new List<string>();

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		string line = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
		Events.Add(line);
		Debug.Log("Analytics: " + line);
	}
}
