/*
 * Fills one offer-wall row. FeedData stores an offer's fields, sets the title and description
 * texts, and starts a coroutine that downloads the icon URL into a sprite. A click opens the store
 * page for the offer's ID and logs it to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OfferScript : MonoBehaviour {

	public Image offerIcon;
	public Text offerTitle;
	public Text offerDescription;

	private Sprite offerSpriteIcon;
	private string offerDataIcon;
	private string offerDataTitle;
	private string offerDataDescription;
	private string offerDataId;

	public string OfferDataId {
		get { return offerDataId; }
	}
	private void Start () {

	}
	private void Update () {

	}
	public void FeedData(string _offerIcon, string _offerTitle, string _offerDescription, string _offerId) {
		offerDataIcon = _offerIcon;
		offerDataTitle = _offerTitle;
		offerDataDescription = _offerDescription;
		offerDataId = _offerId;
		SetData();
	}
	private void SetData() {
		offerTitle.text = offerDataTitle;
		offerDescription.text = offerDataDescription;
		WWW www = new WWW(offerDataIcon);
		StartCoroutine(GetSpriteFromURL(www));
	}
	private IEnumerator GetSpriteFromURL(WWW www) {
		yield return www;
		if (www.error == null) {
			offerSpriteIcon = new Sprite();
			// The sprite covers the whole texture, with its pivot at the bottom-left and 100
			// pixels per unit. On a failed download the icon stays as the prefab left it.
			offerSpriteIcon = Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0.0f, 0.0f), 100.0f);
			offerIcon.sprite = offerSpriteIcon;
		} else {
			Debug.Log("WWW Error: " + www.error);
		}
	}
	public void OfferClick() {
		Application.OpenURL("market://details?id=" + offerDataId);
		PribevoEngineAnalytics.SendOfferWallAnalytic(offerDataId);
	}
}
