// Stand-in for LeanTween's LeanTweenType: the eases the game's scripts name.

/// <summary>
/// How a tween's progress is shaped over its time.
/// </summary>
public enum LeanTweenType {
	linear,
	easeOutQuad,
	easeOutQuart,
	easeInOutSine,
	easeOutElastic,
	easeInOutBounce
}
