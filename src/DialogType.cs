/// <summary>
/// What a CanvasDialogDefault asks.
/// </summary>
public enum DialogType {
	Default,
	Quit,
	Restart,
	Home,
	ShareForCar,
	MovieForFuel,
	MovieForMoney,
	TutorialFirstBoss,
	RateForMoney
}
