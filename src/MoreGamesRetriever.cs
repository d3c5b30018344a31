/*
 * Shows a downloaded offer wall. Awake requests the JSON at PribevoEngine.OfferwallURL, and each
 * offer's ICON, TITLE, DESCRIPTION and ID go into parallel lists. One OfferScript row is then
 * created per offer, stacked downward and moved into a content panel sized for scrolling. The
 * static IsActivated flag allows one window at a time and is read by
 * PribevoEngine.CheckWindowsOpen. ClosedWithError and ClosedWithListEmpty record why the last
 * window closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class MoreGamesRetriever : MonoBehaviour {

	public static bool IsActivated = false;
	public static bool ClosedWithError = false;
	public static bool ClosedWithListEmpty = false;

	public RectTransform parentBin;
	public RectTransform finalBin;
	public GameObject prefabOffer;
	public GameObject windowContainer;
	public GameObject loadingContainer;
	public float verticalDistanceOffers;

	private List<string> iconList = new List<string>();
	private List<string> titleList = new List<string>();
	private List<string> descriptionList = new List<string>();
	private List<string> idList = new List<string>();
	private List<RectTransform> offersTransform = new List<RectTransform>();
	private WWW www;

	private void Awake() {
		windowContainer.SetActive(false);
		loadingContainer.SetActive(true);
		// A second window destroys itself without a request. Its www stays null, so its OnDestroy
		// leaves the first window's flag set.
		if (IsActivated) {
			OnDuplicityQuit();
		} else {
			ClosedWithError = false;
			ClosedWithListEmpty = false;
			IsActivated = true;
			www = new WWW(PribevoEngine.OfferwallURL);
			StartCoroutine(WaitForRequest(www));
		}
	}
	private void Start() {

	}
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ButtonExit();
		}
	}
	// However the window goes (a scene change too), the one that made the request frees it and the flag.
	private void OnDestroy() {
		if (www != null) {
			IsActivated = false;
			www.Dispose();
		}
	}
	private IEnumerator WaitForRequest(WWW www) {
		yield return www;
		if (www.error == null) {
			JSONObject jsonMainObj = new JSONObject(www.text, -2, false, false);
			ReadOfferWall(jsonMainObj);
		} else {
			Debug.Log("WWW Error: " + www.error);
			OnErrorQuit();
		}
	}
	private void ReadOfferWall(JSONObject jsonMainObj) {
		// Only the top-level "offerwall" key is read. An empty array closes with
		// ClosedWithListEmpty, while offers that carry no ICON close as an error.
		for (int i=0; i<jsonMainObj.list.Count; i++) {
			string key = jsonMainObj.keys[i];
			if (key == "offerwall") {
				JSONObject myOfferWall = jsonMainObj.list[i];
				if (myOfferWall.list.Count <= 0) {
					OnVoidOfferWallQuit();
					return;
				} else {
					for (int j=0; j<myOfferWall.list.Count; j++) {
						JSONObject myOffer = myOfferWall.list[j];
						for (int k=0; k<myOffer.list.Count; k++) {
							key = myOffer.keys[k];
							JSONObject offerSpecific = myOffer.list[k];
							switch (key) {
								case "ICON":
									iconList.Add(offerSpecific.str);
									break;
								case "TITLE":
									titleList.Add(offerSpecific.str);
									break;
								case "DESCRIPTION":
									descriptionList.Add(offerSpecific.str);
									break;
								case "ID":
									idList.Add(offerSpecific.str);
									break;
							}
						}
					}
				}
			}
		}
		if (iconList.Count > 0) {
			loadingContainer.SetActive(false);
			windowContainer.SetActive(true);
			CreateOfferWall();
		} else {
			OnErrorQuit();
		}
	}
	private void CreateOfferWall() {
		loadingContainer.SetActive(false);
		RectTransform prefabRect = prefabOffer.GetComponent<RectTransform>();
		// The four lists are indexed together, so every offer needs all four keys for the fields
		// to line up. Row i sits at y = -i * (row height + gap); with height 100 and gap 10, rows
		// land at 0, -110 and -220.
		for (int i=0; i<iconList.Count; i++) {
			GameObject temp = Instantiate(prefabOffer);
			OfferScript offerScript = temp.GetComponent<OfferScript>();
			offerScript.FeedData(iconList[i], titleList[i], descriptionList[i], idList[i]);
			temp.transform.SetParent(parentBin);
			RectTransform tempRect = temp.GetComponent<RectTransform>();
			tempRect.localScale = prefabRect.localScale;
			tempRect.sizeDelta = prefabRect.sizeDelta;
			tempRect.right = prefabRect.right;
			Vector2 myPosition = new Vector2(0, i * (-tempRect.rect.height - verticalDistanceOffers));
			tempRect.anchoredPosition = myPosition;
			offersTransform.Add(tempRect);
		}
		PrepareScrollableBackground();
	}
	private void PrepareScrollableBackground() {
		// Reads offersTransform[0], so it needs at least one row; ReadOfferWall builds the wall
		// only when an icon was read. The height is rows plus gaps minus the panel's current
		// height: three rows of 100 with gap 10 give 320, less that height.
		finalBin.sizeDelta = new Vector2(finalBin.sizeDelta.x, ((offersTransform.Count * offersTransform[0].rect.height) + ((offersTransform.Count-1) * verticalDistanceOffers)) - finalBin.rect.height);
		finalBin.anchoredPosition = new Vector2(0, 0);
		// Rows are moved into finalBin after it is resized and reset to the origin.
		for (int i=0; i<offersTransform.Count; i++) {
			offersTransform[i].SetParent(finalBin);
		}
	}
	/// <summary>
	/// Clears the flag so a later window can open, and records the failure for callers checking why
	/// it closed.
	/// </summary>
	private void OnErrorQuit() {
		IsActivated = false;
		ClosedWithError = true;
		Destroy(gameObject);
	}
	private void OnVoidOfferWallQuit() {
		IsActivated = false;
		ClosedWithListEmpty = true;
		Destroy(gameObject);
	}
	private void OnDuplicityQuit() {
		Destroy(gameObject);
	}
	public void ButtonExit() {
		IsActivated = false;
		Destroy(gameObject);
	}
}
