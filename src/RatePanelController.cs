/*
 * Runs the rate prompt panel. Start slides the background up into place from 320 units below and
 * puts the hint reward on the OK button. OK saves the rated flag, adds numRewardedHints to the
 * saved hint count, closes the panel into the loading screen and starts the rating flow. Later
 * only closes the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RatePanelController : MonoBehaviour {
    public Transform bkgPanel;
    public int numRewardedHints;
    public Text okButtonText;

    // Use this for initialization
    void Start() {
        bkgPanel.DOLocalMoveY(-320f, 0.5f)
            .From()
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
                SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonMoveSound);
            });

        okButtonText.text = string.Format("OK! +{0} Hints", numRewardedHints);
    }

    public void OnButtonOk() {
        PlayerPrefs.SetInt(Constants.PrefKeyIsRatedGame, 1);
        // If no count is stored yet, the default starting count is used, so a default of 3 plus a
        // reward of 5 saves 8.
        int currentNumOfHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints, GameManager.Instance.numRewardedHintsByDefault);
        currentNumOfHints += this.numRewardedHints;
        PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, currentNumOfHints);
        PlayerPrefs.Save();

        this.OnButtonClose();
        GameManager.Instance.RateGame();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonLater() {
        this.OnButtonClose();
        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonClose() {
        UIManager.Instance.CloseRate();
        UIManager.Instance.ShowLoading();
        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }
}
