/*
 * Slides the garage title, bottom menu and side buttons in once per app session, and keeps the
 * gift timer text and gift button wobble up to date. Awake places the elements off-screen only
 * while the static firstTimeLoad is false. MakeAnimation, invoked 0.2 s after Start, tweens them
 * into place and sets the flag, so later loads keep their scene positions. The gift button wobbles
 * while TimeStampManager reports "READY!" and stops once it doesn't.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageInitialTitleAnimation : MonoBehaviour {
	
	RectTransform titleTransform;
	public RectTransform bottomMenuTransform;
	public RectTransform buttonShareGeneral;
	public RectTransform buttonShareFacebook;
	public RectTransform buttonGift;
	bool isVibrating = false;

	public Text giftTimeText;
	RectTransform giftTimeTransform;


	/// <summary>
	/// Static, so it stays set across scene reloads within the session.
	/// </summary>
	static bool firstTimeLoad = false;
	// Use this for initialization
	void Awake () {
		titleTransform = gameObject.GetComponent<RectTransform>();
		giftTimeTransform = giftTimeText.GetComponent<RectTransform>();


		if(!firstTimeLoad)
		{
			titleTransform.anchoredPosition = new Vector2(-900, 0);

			bottomMenuTransform.anchoredPosition = new Vector2(0, -160);

			buttonShareGeneral.anchoredPosition = new Vector2(-100, 0);

			buttonShareFacebook.anchoredPosition = new Vector2(-100, 0);

			buttonGift.anchoredPosition = new Vector2(-100, 0);

			giftTimeTransform.anchoredPosition = new Vector2(-100, 0);
		}
	}


	void Start ()
	{
		Invoke("MakeAnimation", 0.2f);

		if (TimeStampManager.RetrieveTimeGift() == "READY!")
		{
			// Rotates to 5° on z over 0.1 s and ping-pongs with no end; only the cancel in
			// LateUpdate stops it.
			LeanTween.rotate(buttonGift.gameObject, new Vector3(0, 0, 5), 0.1f).setEase(LeanTweenType.easeInOutBounce).setLoopPingPong();
			isVibrating = true;
		}
	}

	private void MakeAnimation()
	{
		if(!firstTimeLoad)
		{
			LeanTween.move(titleTransform, new Vector2(0, 0), 1.8f).setEase(LeanTweenType.easeOutElastic);

			LeanTween.move(bottomMenuTransform, new Vector2(0, 0), 0.5f).setEase(LeanTweenType.easeOutQuad);


			LeanTween.move(buttonShareGeneral, new Vector2(70, -60), 0.5f).setEase(LeanTweenType.easeOutQuad);

			LeanTween.move(buttonShareFacebook, new Vector2(70, -160), 0.5f).setEase(LeanTweenType.easeOutQuad);

			LeanTween.move(buttonGift, new Vector2(70, -260), 0.5f).setEase(LeanTweenType.easeOutQuad);

			LeanTween.move(giftTimeTransform, new Vector2(70, -300), 0.5f).setEase(LeanTweenType.easeOutQuad);
		}
		// Set outside the if, so it also holds after a load where no animation ran.
		firstTimeLoad = true;
	}

	void LateUpdate()
	{
		// While the fuel canvas is open, the timer text is not refreshed and the wobble is not
		// stopped.
		if(!CanvasFuelBehaviour.IsOpen)
		{
			giftTimeText.text = TimeStampManager.RetrieveTimeGift();
			if (isVibrating && TimeStampManager.RetrieveTimeGift() != "READY!")
			{
				isVibrating = false;
				LeanTween.cancel(buttonGift.gameObject);
			}
		}
	}
}
