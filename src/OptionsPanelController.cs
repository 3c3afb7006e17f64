/*
 * Drives the options panel. Start loads each toggle from PlayerPrefs and hides the banner ad. Each
 * toggle handler writes its preference and applies it at once. Closing saves PlayerPrefs, closes
 * the panel and shows the banner again. The remaining buttons forward to UIManager, GameManager,
 * Purchaser or GCManager and play the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class OptionsPanelController : MonoBehaviour {

    public Toggle musicToggle;
    public Toggle soundToggle;
    public Toggle batterySavingToggle;
    public Toggle shadowToggle;
    public Toggle weatherEffectsToggle;
    public Button rateButton;
    public Button restorePurchasesButton;

    // Use this for initialization
    void Start () {
        // Music, sound, shadow and weather default to on (1) when never stored; battery saving
        // defaults to off.
        musicToggle.isOn = PlayerPrefs.GetInt(Constants.PrefKeyMusic, 1) == 1;
        soundToggle.isOn = PlayerPrefs.GetInt(Constants.PrefKeySound, 1) == 1;
        // The toggle shows the value read here. The stored battery-saving value is then reset to 0
        // right after, so it reads off at the next Start unless OnToggleBatterySaving writes it
        // again.
        batterySavingToggle.isOn = PlayerPrefs.GetInt(Constants.PrefKeyBatterySaving, 0) == 1;
        shadowToggle.isOn = PlayerPrefs.GetInt(Constants.PrefKeyShadow, 1) == 1;
        weatherEffectsToggle.isOn = PlayerPrefs.GetInt(Constants.PrefKeyWeatherEffects, 1) == 1;

        // disabled due to crash on Samsung Note 5
        PlayerPrefs.SetInt(Constants.PrefKeyBatterySaving, 0);

        // Stays hidden while the panel is open; OnButtonCloseOptions shows it again.
        Singleton<GameManager>.Instance.HideAdmobBannerAd();
    }

    public void OnButtonCloseOptions() {
        // The toggle handlers only call SetInt. This Save is where their changes are written to
        // disk.
        PlayerPrefs.Save();

        Singleton<UIManager>.Instance.CloseOptions();
        Singleton<GameManager>.Instance.ShowAdmobBannerAd();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
    
    public void OnToggleOptionMusic() {
        PlayerPrefs.SetInt(Constants.PrefKeyMusic, musicToggle.isOn ? 1 : 0);

        if (!musicToggle.isOn) {
            Singleton<SoundManager>.Instance.StopBackgroundMusic();
        }
        else {
            Singleton<SoundManager>.Instance.ResumeBackgroundMusic();
        }

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnToggleOptionSound() {
        // Only the stored preference changes here; no playing sound is stopped.
        PlayerPrefs.SetInt(Constants.PrefKeySound, soundToggle.isOn ? 1 : 0);
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnToggleBatterySaving() {
        PlayerPrefs.SetInt(Constants.PrefKeyBatterySaving, batterySavingToggle.isOn ? 1 : 0);

        if (batterySavingToggle.isOn) {
            // by default only 30FPS, to save battery
            QualitySettings.vSyncCount = 2;
        }
        else {
            // vSyncCount 1 waits for every vertical blank, so the frame rate follows the display's
            // refresh rate.
            QualitySettings.vSyncCount = 1;
        }

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }   
    
    public void OnToggleShadow() {
        PlayerPrefs.SetInt(Constants.PrefKeyShadow, shadowToggle.isOn ? 1 : 0);

        // Shadow on selects quality level 6 and off selects level 7. These indices must match the
        // order of the project's quality settings list.
        if (shadowToggle.isOn) {
            // enable shadow
            QualitySettings.SetQualityLevel(6);
        }
        else {
            QualitySettings.SetQualityLevel(7);
        }

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnToggleWeatherEffects() {
        PlayerPrefs.SetInt(Constants.PrefKeyWeatherEffects, weatherEffectsToggle.isOn ? 1 : 0);

        // Turning effects off stops the weather and resumes the background music. Turning them on
        // only stores the preference.
        if (!weatherEffectsToggle.isOn) {
            Singleton<WeatherManager>.Instance.StopWeather();
            Singleton<SoundManager>.Instance.ResumeBackgroundMusic();
        }

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonRemoveAds() {
        GameManager.Instance.GetComponent<Purchaser>().BuyRemoveAds();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonRate() {
        Singleton<GameManager>.Instance.RateGame();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonCredits() {
        Singleton<UIManager>.Instance.ShowCredits();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonRestorePurchases() {
        Singleton<GameManager>.Instance.GetComponent<Purchaser>().RestorePurchases();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
    
    public void OnButtonLeaderboard() {
        Singleton<GCManager>.Instance.ShowLeaderBoard();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
    
    public void OnButtonHelp() {
        Singleton<UIManager>.Instance.ShowHelp();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
    
    /// <summary>
    /// Opens the privacy policy page in the browser. Unlike the other buttons, it plays no click
    /// sound.
    /// </summary>
    public void OnButtonPrivacyPolicy() {
        Application.OpenURL("http://alvino.example/pushyboxes/privacy_policy.html");
    }
}
