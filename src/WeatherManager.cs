/*
 * Starts rain or snow by chance on the weather canvas and removes it again. Each Start method
 * first clears the current weather through StopWeather, which also stops the background music. It
 * then returns false if the weather setting is off, and otherwise rolls against the given chance.
 * The spawned effect takes its prefab's name so that StopWeather can find it.
 */
using UnityEngine;

public class WeatherManager : Singleton<WeatherManager> {
    public GameObject snowParticlePrefab;
    public GameObject rainParticlePrefab;

	protected WeatherManager () {}

    public bool StartRainyWeather(float chanceOfRain) {
        StopWeather();
        // An unset setting reads as 1, so weather stays on unless the setting has been saved as 0.
        if (PlayerPrefs.GetInt(Constants.PrefKeyWeatherEffects, 1) == 0) {
            return false;
        }

        var randomChance = UnityEngine.Random.Range(0f, 1f);
        // With a chance of 0.3, rain spawns when the roll falls below 0.3; a chance of 0 or less
        // never spawns it.
        if (randomChance < chanceOfRain) {
            var rainObj = Instantiate(rainParticlePrefab);
            rainObj.transform.SetParent(UIManager.Instance.weatherCanvas.transform);
            rainObj.transform.localScale = Vector3.one;
            // The prefab's world position is used as the local offset under the canvas.
            rainObj.transform.localPosition = rainParticlePrefab.transform.position;
            rainObj.name = rainParticlePrefab.name;
            return true;
        }
        return false;
    }

    public bool StartSnowyWeather(float chanceOfSnow) {
        StopWeather();
        if (PlayerPrefs.GetInt(Constants.PrefKeyWeatherEffects, 1) == 0) {
            return false;
        }
        
        var randomChance = UnityEngine.Random.Range(0f, 1f);
        if (randomChance < chanceOfSnow) {
            var snowObj = Instantiate(snowParticlePrefab);
            snowObj.transform.SetParent(UIManager.Instance.weatherCanvas.transform);
            snowObj.transform.localScale = Vector3.one;
            snowObj.transform.localPosition = snowParticlePrefab.transform.position;
            snowObj.name = snowParticlePrefab.name;
            return true;
        }
        return false;
    }

    public void StopWeather() {
        GameObject snowObject = GameObject.Find(snowParticlePrefab.name);
        if (snowObject != null) {
            Destroy(snowObject);
            snowObject = null;
        }

        GameObject rainObject = GameObject.Find(rainParticlePrefab.name);
        if (rainObject != null) {
            Destroy(rainObject);
            rainObject = null;
        }
        // This runs on every Start call too, even when no weather ends up spawned.
        SoundManager.Instance.StopBackgroundMusic ();
    }

}
