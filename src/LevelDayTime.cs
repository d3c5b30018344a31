/// <summary>
/// Time of day of a level; the value indexes WeatherController.skyboxCubemap.
/// </summary>
public enum LevelDayTime {
	Day,
	Cloudy,
	Night
}
