/*
 * Builds the game-over panel. Start fills the score, best score and maze count texts from the
 * GameManager singleton, then lays out and animates the middle reward controls and the bottom
 * button row. ShowMiddleButtons picks which reward, ad, rate or gift controls appear from
 * GameManager state, PlayerPrefs flags and ad readiness, and queues their pop-in animations on one
 * DOTween sequence. ShowBottomButtons slides the bottom row in and shows the saved screenshot as a
 * bouncing polaroid, or disables sharing when no screenshot file exists. The button handlers share
 * the shouldShowAd flag, which decides whether leaving through Replay may show an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.IO;
using DG.Tweening;
using Prime31;

public class GameOver2PanelController : MonoBehaviour {

    public Text scoreText;
    public Text bestScoreText;
    public Text mazesText;
    public GameObject dailyRewardButton;
    public GameObject dailyRewardTimeLeftLabel;
    public GameObject winPrizeButton;
    public GameObject watchAdButton;
    public GameObject rateButton;
    public GameObject freeGiftButton;
    public GameObject freeGiftTimeLeftLabel;
    public GameObject optionsButton;
    public GameObject shareButton;
    public GameObject polaroid;
    public RawImage polaroidImage;
    public GameObject replayButton;
    public GameObject leaderboardButton;

    public Transform bottomButtonsGroup;

    /// <summary>
    /// Starts true for each panel instance. The daily reward, win prize, gift, share and
    /// leaderboard handlers clear it, so a later Replay from the same panel skips the interstitial
    /// ad.
    /// </summary>
    bool shouldShowAd = true;

    // Use this for initialization
    void Start () {
        Singleton<UIManager>.Instance.ShowCoinStat();

        // set the score
        scoreText.text = "Score: " + Singleton<GameManager>.Instance.score;
        bestScoreText.text = "Best: " + Singleton<GameManager>.Instance.bestScore;

        // set the mazes
        mazesText.text = "Mazes: " + Singleton<GameManager>.Instance.numMazesFinished;

        // The middle controls wait 0.75 s at the start of their own sequence, while the bottom row
        // starts sliding at once. The bottom row and polaroid therefore move before any middle
        // button appears.
        ShowMiddleButtons();
        ShowBottomButtons();
    }

    /// <summary>
    /// Chooses the middle controls in a fixed priority. When the player qualifies, the rate button
    /// is shown alone. Otherwise it shows the daily reward button, else the win prize button, else
    /// the daily reward countdown label. After that it may add a watch-ad button, and then either
    /// the free gift button or its countdown label.
    /// </summary>
    void ShowMiddleButtons() {
        // hide all
        dailyRewardButton.SetActive(false);
        dailyRewardTimeLeftLabel.SetActive(false);
        winPrizeButton.SetActive(false);
        watchAdButton.SetActive(false);
        freeGiftButton.SetActive(false);
        freeGiftTimeLeftLabel.SetActive(false);
        rateButton.SetActive(false);      
        
        // The daily reward flag defaults to 1 and the free gift flag to 0. On a fresh install the
        // free gift countdown is therefore always shown the first time, while the daily reward
        // countdown depends on the coin flip below.
        bool isShownDailyRewardLabel = PlayerPrefs.GetInt(Constants.PrefKeyIsShownDailyRewardTimeLeft, 1) == 1;
        bool isShownFreeGiftLabel = PlayerPrefs.GetInt(Constants.PrefKeyIsShownFreeGiftTimeLeft, 0) == 1;
        int bestScore = PlayerPrefs.GetInt(Constants.PrefKeyBestScore, 0);
        // Counts as a new high score only when strictly above the best score stored in
        // PlayerPrefs; a score equal to it does not count.
        bool isNewHighScore = Singleton<GameManager>.Instance.score > bestScore;
        bool isDailyRewardAvailable = Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().IsDailyRewardAvailable();
        // Example: 95 coins with a threshold of 100 gives false, and exactly 100 gives true.
        bool isWinPrizeAvailable = Singleton<GameManager>.Instance.numCoins >= Singleton<GameManager>.Instance.numCoinsToWinPrize;

        bool isFreeGiftAvailable = Singleton<GameManager>.Instance.GetComponent<GiftManager>().IsFreeGiftAvailable();
        // Readiness of the "video" placement is read once here. It decides whether the ad button
        // appears and which other buttons blink.
        bool isAdReady = Advertisement.IsReady("video");
        // Needs more than 20 replays in total plus either a new high score or a score above 300.
        // For example, 21 replays with a score of 301 qualifies, while 20 replays never does.
        bool isRate = Singleton<GameManager>.Instance.allTimeReplayCount > 20 && (isNewHighScore || Singleton<GameManager>.Instance.score > 300);

        // anim the buttons
        Sequence buttonsSequence = DOTween.Sequence();
        // Each shown button appends a 0.25 s scale-in tween and a pop sound after this wait. With
        // the daily reward and free gift buttons both shown, they pop at 1.0 s and 1.25 s.
        buttonsSequence.AppendInterval(0.75f);

        float animTime = 0.25f;
        // In the rate case nothing is appended and no other middle control is activated, so the
        // sequence holds only the initial wait.
        if (isRate) {
            rateButton.SetActive(true);
            rateButton.GetComponent<BlinkingButton>().StartBlinking();
        } else {
            if (isDailyRewardAvailable) {
                dailyRewardButton.SetActive(true);
                // When a video ad is ready this button stays still. The ad button cannot appear in
                // this branch either, because it requires that no daily reward is available.
                if (!isAdReady) {
                    dailyRewardButton.GetComponent<BlinkingButton>().StartBlinking();
                }

                // From() makes the button grow from scale 0 up to its placed scale, instead of
                // shrinking to 0.
                buttonsSequence.Append(dailyRewardButton.transform.DOScale(0, animTime).SetEase(Ease.InExpo).From());
                buttonsSequence.AppendCallback(() => {
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);
                });

                // daily reward available => daily reward time left label should be disappeared
                PlayerPrefs.SetInt(Constants.PrefKeyIsShownDailyRewardTimeLeft, 0);
                PlayerPrefs.Save();

            } else if (isWinPrizeAvailable) {
                winPrizeButton.SetActive(true);
                // Same rule as the daily reward button. Here, though, the ad button can still
                // appear below when no free gift is available.
                if (!isAdReady) {
                    winPrizeButton.GetComponent<BlinkingButton>().StartBlinking();
                }

                buttonsSequence.Append(winPrizeButton.transform.DOScale(0, animTime).SetEase(Ease.InExpo).From());
                buttonsSequence.AppendCallback(() => {
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);
                });
            } else {
                // The first countdown after a reward was available is always shown and sets the
                // flag back to 1. Later game overs show the label only half the time.
                if (!isShownDailyRewardLabel) {
                    dailyRewardTimeLeftLabel.SetActive(true);
                    string dailyRewardTimeSpanLeft = Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().DailyRewardTimeSpanLeft();
                    dailyRewardTimeLeftLabel.GetComponentInChildren<Text>().text = string.Format("Next Daily Reward in {0}", dailyRewardTimeSpanLeft);

                    PlayerPrefs.SetInt(Constants.PrefKeyIsShownDailyRewardTimeLeft, 1);
                    PlayerPrefs.Save();
                } else {
                    // Random.value lies in [0, 1], so this is about a one-in-two chance. The flag
                    // is left untouched in this branch.
                    if (Random.value < 0.5f) {
                        dailyRewardTimeLeftLabel.SetActive(true);
                        string dailyRewardTimeSpanLeft = Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().DailyRewardTimeSpanLeft();
                        dailyRewardTimeLeftLabel.GetComponentInChildren<Text>().text = string.Format("Next Daily Reward in {0}", dailyRewardTimeSpanLeft);
                    }
                }
            }

            // ad
            if (isAdReady && !isDailyRewardAvailable && !isFreeGiftAvailable) {
                // Offered only when neither the daily reward nor the free gift is available, and
                // it always blinks.
                watchAdButton.SetActive(true);
                watchAdButton.GetComponent<BlinkingButton>().StartBlinking();

                buttonsSequence.Append(watchAdButton.transform.DOScale(0, animTime).SetEase(Ease.InExpo).From());
                buttonsSequence.AppendCallback(() => {
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);
                });
            }

            // free gift
            if (isFreeGiftAvailable) {
                freeGiftButton.SetActive(true);
                // Blinks only when the daily reward and win prize buttons are both inactive and no
                // video ad is ready. activeSelf reflects the SetActive calls made earlier in this
                // method.
                if (!dailyRewardButton.activeSelf && !winPrizeButton.activeSelf && !isAdReady) {
                    freeGiftButton.GetComponent<BlinkingButton>().StartBlinking();
                }

                buttonsSequence.Append(freeGiftButton.transform.DOScale(0, animTime).SetEase(Ease.InExpo).From());
                buttonsSequence.AppendCallback(() => {
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.popSound);
                });

                // free gift available => free gift time left label should be disappeared
                PlayerPrefs.SetInt(Constants.PrefKeyIsShownFreeGiftTimeLeft, 0);
                PlayerPrefs.Save();
            } else {
                // if the label hasn't shown, always show it
                if (!isShownFreeGiftLabel)
                {
                    freeGiftTimeLeftLabel.SetActive(true);
                    string freeGiftTimeSpanLeft = Singleton<GameManager>.Instance.GetComponent<GiftManager>().FreeGiftTimeSpanLeft();
                    freeGiftTimeLeftLabel.GetComponentInChildren<Text>().text = string.Format("Next Free Gift in {0}", freeGiftTimeSpanLeft);
                    
                    PlayerPrefs.SetInt(Constants.PrefKeyIsShownFreeGiftTimeLeft, 1);
                    PlayerPrefs.Save();
                }
                else
                {
                    if (Random.value < 0.5f)
                    {
                        freeGiftTimeLeftLabel.SetActive(true);
                        string freeGiftTimeSpanLeft = Singleton<GameManager>.Instance.GetComponent<GiftManager>().FreeGiftTimeSpanLeft();
                        freeGiftTimeLeftLabel.GetComponentInChildren<Text>().text = string.Format("Next Free Gift in {0}", freeGiftTimeSpanLeft);

                        // Unlike the daily reward coin flip, this branch also writes the flag and
                        // saves, even though the flag is already 1 here.
                        PlayerPrefs.SetInt(Constants.PrefKeyIsShownFreeGiftTimeLeft, 1);
                        PlayerPrefs.Save();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Runs right after ShowMiddleButtons; its tweens are independent of the middle-button
    /// sequence.
    /// </summary>
    void ShowBottomButtons() {
        float animTime = 0.25f;
        // From() starts the row 320 local units below its placed position and eases it back up in
        // 0.25 s, playing the move sound when it arrives.
        bottomButtonsGroup.DOLocalMoveY(-320, animTime).SetEase(Ease.InExpo).From().OnComplete(() => {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonMoveSound);
        });

        string screenshotFilePath = Singleton<GameManager>.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath;
        // Both the polaroid and the share button depend on the file written by TakeScreenshot.
        // Without it, the share button is disabled and the polaroid hidden.
        if (File.Exists(screenshotFilePath)) {
            Texture2D polaroidTexture = MiscUtil.LoadPNG(Singleton<GameManager>.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath);
            polaroidImage.texture = polaroidTexture;

            Sequence polaroidSequence = DOTween.Sequence();
            // The polaroid waits 0.25 s, the length of the bottom row's slide, then rises from 320
            // units below.
            polaroidSequence.AppendInterval(animTime);
            polaroidSequence.Append(polaroid.transform.DOLocalMoveY(-320, animTime).SetEase(Ease.InOutBack).From());
            polaroidSequence.AppendCallback(() => {
                // The jump target is the polaroid's own current world position, so it hops in
                // place. It jumps 160 × 0.025 = 4 world units high, 3 hops in 0.5 s, after a 2 s
                // delay, and loops without end because of -1.
                polaroid.transform.DOJump(polaroid.transform.position, 160.0f * 0.025f, 3, 0.5f).SetDelay(2.0f).SetLoops(-1);
            });
        } else {
            shareButton.GetComponent<Button>().interactable = false;
            polaroid.SetActive(false);
        }
    }

    public void OnButtonDailyReward() {
        Singleton<UIManager>.Instance.HideAll();
        Singleton<UIManager>.Instance.ShowDailyReward();

        shouldShowAd = false;
    }

    public void OnButtonWinPrize() {
        Singleton<UIManager>.Instance.HideAll();
        Singleton<UIManager>.Instance.ShowWinPrize();

        shouldShowAd = false;
    }

    /// <summary>
    /// Requests the gift without leaving this panel. The ad flag is still cleared, so Replay
    /// afterwards shows no interstitial.
    /// </summary>
    public void OnButtonGift() {
        Singleton<GameManager>.Instance.GetComponent<GiftManager>().RequestFreeGift();
        shouldShowAd = false;
    }

    public void OnButtonWatchAd() {
        // Hiding the button first stops a second tap from requesting another rewarded ad. This
        // handler leaves shouldShowAd as it is.
        watchAdButton.SetActive(false);
        Singleton<GameManager>.Instance.ShowRewardedAd();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonOptions() {
        Singleton<UIManager>.Instance.ShowOptions();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonShare() {
        string polaroidPath = GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath;
        // The message uses the score of the run just finished. The screenshot path is passed
        // whether or not the file exists.
        string sharedText = string.Format("My best score: {0} in #pushyboxes!", Singleton<GameManager>.Instance.score);
        string contentUrl = "https://play.google.com/store/apps/details?id=com.alvino.pushyboxes";
        
        Singleton<GameManager>.Instance.Share(sharedText, polaroidPath, contentUrl, string.Empty);

        shouldShowAd = false;
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonReplay() {
        // The interstitial shows only when shouldShowAd is still set and the session replay count
        // is a multiple of the interval. With an interval of 3, counts 0, 3 and 6 qualify. An
        // interval of 0 throws DivideByZeroException before NextGame runs.
        if (shouldShowAd && Singleton<GameManager>.Instance.sessionReplayCount % Singleton<GameManager>.Instance.numGameOverToShowInterstitialAd == 0) {
            Singleton<GameManager>.Instance.ShowInterstitialAd();
        }
        Singleton<GameManager>.Instance.NextGame();
    }

    public void OnButtonRate() {
        Singleton<GameManager>.Instance.RateGame();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonLeaderboard() {
        // Unlike Options and Rate, leaving for the leaderboard also suppresses the interstitial on
        // Replay.
        Singleton<GCManager>.Instance.ShowLeaderBoard();
        shouldShowAd = false;
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
