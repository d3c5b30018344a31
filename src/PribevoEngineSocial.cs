using UnityEngine;

/// <summary>
/// Hands a title and text to the platform's share; this platform's share prints them.
/// </summary>
public class PribevoEngineSocial : MonoBehaviour {

	public void ShareAllMedia(string _title, string _body) {
		Debug.Log("Share: " + _title + " - " + _body);
	}
}
