using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's picture, as a text `show` prints, of what the menus draw as art: a stat bar's lit
/// segments (and the upgrade preview), a toggle's on/off, an image's sprite, a UI element's
/// position, whether a music source plays.
/// </summary>
public class MainMenuReadout : MonoBehaviour {

	public Text label;
	public BarsStats bar;
	public Image image;
	public bool toggle;
	public Sprite onSprite;
	public Color onColor;
	public RectTransform rect;
	public AudioSource music;

	/// <summary>A readout text named name under parent.</summary>
	public static MainMenuReadout Of(GameObject parent, string name) {
		Text label = Build.Text(name, parent);
		MainMenuReadout readout = label.gameObject.AddComponent<MainMenuReadout>();
		readout.label = label;
		return readout;
	}

	private void LateUpdate() {
		if (bar != null) {
			int preview = Lit(bar.fillUpgrade);
			label.text = Lit(bar.fillActual) + "/" + bar.fillActual.Length + (preview > 0 ? " (" + preview + ")" : "");
		} else if (toggle) {
			label.text = (onSprite != null ? image.sprite == onSprite : image.color.Equals(onColor)) ? "on" : "off";
		} else if (image != null) {
			Sprite s = image.sprite;
			label.text = s == null ? "" : s.texture != null ? s.texture.width + "x" + s.texture.height : s.name;
		} else if (rect != null) {
			label.text = System.Math.Round(rect.anchoredPosition.x) + "," + System.Math.Round(rect.anchoredPosition.y);
		} else {
			label.text = music.isPlaying ? "playing" : "silent";
		}
	}

	private static int Lit(Image[] images) {
		int lit = 0;
		foreach (Image i in images) {
			if (i.enabled) {
				lit++;
			}
		}
		return lit;
	}
}
