/// <summary>
/// Weather of a level, as WeatherController shows it.
/// </summary>
public enum LevelWeather {
	Clear,
	Rain
}
