using UnityEngine;

/// <summary>
/// Sets the race scene's look for the level's time of day and weather. The arrays are indexed by
/// LevelDayTime; rain turns on the rain particles and the fog and dims the sun.
/// </summary>
public class WeatherController : MonoBehaviour {

	/// <summary>
	/// Reflection cubemap per time of day; GamePlayController puts it on the cars' paint.
	/// </summary>
	public Texture[] skyboxCubemap = new Texture[3];
	public Material[] skyboxMaterial = new Material[3];
	public Color[] ambientColor = new Color[] { new Color(0.8f, 0.8f, 0.8f, 1.0f), new Color(0.55f, 0.57f, 0.6f, 1.0f), new Color(0.15f, 0.17f, 0.3f, 1.0f) };
	public Color[] lightColor = new Color[] { new Color(1.0f, 0.96f, 0.88f, 1.0f), new Color(0.8f, 0.82f, 0.85f, 1.0f), new Color(0.45f, 0.5f, 0.75f, 1.0f) };
	public float[] lightIntensity = new float[] { 1.0f, 0.7f, 0.3f };
	public float rainLightFactor = 0.6f;
	public Light sunLight;
	public GameObject rainObject;

	public void SetStartupWeather(LevelDayTime _dayTime, LevelWeather _weather) {
		int index = (int)_dayTime;
		bool isRain = _weather == LevelWeather.Rain;

		RenderSettings.skybox = skyboxMaterial[index];
		RenderSettings.ambientLight = ambientColor[index];
		RenderSettings.fog = isRain;
		RenderSettings.fogColor = ambientColor[index];

		sunLight.color = lightColor[index];
		sunLight.intensity = isRain ? lightIntensity[index] * rainLightFactor : lightIntensity[index];
		rainObject.SetActive(isRain);
	}
}
