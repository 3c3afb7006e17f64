/*
 * Runs the in-level HUD for a box-pushing puzzle: move count, best, level number, a looping swipe
 * tutorial and a hint counter. After a win it shows a screenshot polaroid and the game-over
 * buttons. Three EventManager events drive it and are bound only while the panel is enabled. A
 * move updates the count and ends the tutorial. A win hides the HUD and flies in the won text.
 * Arriving at the pickup point takes a new screenshot, then shows the game-over buttons. Hints
 * come from a PlayerPrefs count shared with the shop and rate panels, with a timed free hint as a
 * fallback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SokobanChallengePanelController : MonoBehaviour {
    public GameObject statContainer;
    public Text numMovesText;
    public Text bestNumMovesText;
    public Text challengeIdText;

    public GameObject handImage;
    public GameObject tapImage;
    /// <summary>
    /// The looping tutorial built by RepeatMoveHand. It is killed on the first move that finds the
    /// hand visible, or when the panel is destroyed.
    /// </summary>
    Sequence actionsSequence;
    Sequence polaroidJumpSequence;

    public GameObject menuButtons;
    public GameObject functionButtons;
    public GameObject gameOverButtons;
    public GameObject hintStatusTag;
    public GameObject shopButton;

    public Text wonText;
    public GameObject wonShareButton;
    public GameObject polaroid;
    public RawImage polaroidImage;
    

    // Use this for initialization
    void Start () {
        // Everything starts hidden, then only the in-play groups are enabled. The game-over
        // buttons and the won text stay off until the level ends.
        this.HideAll();

        statContainer.SetActive(true);
        menuButtons.SetActive(true);
        functionButtons.SetActive(true);

        // update challenge id and best
        int levelIndex = GameManager.Instance.playingLevelIndex;
        numMovesText.text = "0";
        // The index is used without clamping, so playingLevelIndex must be a valid index here. A
        // negative best means none is recorded yet and shows "...".
        int levelBest = GameManager.Instance.playedLevelsCollection.levels[levelIndex].Best;
        if (levelBest < 0) {
            bestNumMovesText.text = "...";
        } else {
            bestNumMovesText.text = string.Format("{0}", levelBest);
        }
        challengeIdText.text = string.Format("# {0}", levelIndex + 1);

        // animation: show
        menuButtons.transform.DOLocalMoveX(-640 * Screen.width / Screen.height / 2 - 120f, 1.5f)
            .From()
            .SetEase(Ease.InOutBack);
        // Both groups slide in from half the aspect-scaled width plus 120 units, using integer
        // math. At 1920x1080, 640*1920/1080 = 1137, halved to 568, so the right group starts at
        // 688 and the left at -688.
        functionButtons.transform.DOLocalMoveX(640 * Screen.width / Screen.height / 2 + 120f, 1.5f)
            .From()
            .SetEase(Ease.InOutBack);

        this.RepeatMoveHand();

        // The flag is compared with 0 here, so isPremium is true when the premium key is unset or
        // 0. In that case the hint label refreshes at once and then every second; otherwise the
        // hint tag is hidden.
        bool isPremium = PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 0;
        if (isPremium == true) {
            this.InvokeRepeating("UpdateTimerText", 0, 1f);
        } else {
            hintStatusTag.SetActive(false);
        }

        // The variable is reused with the usual test against 1, so the shop button shows only when
        // premium is not stored.
        isPremium = PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 1? true : false;
        shopButton.SetActive(!isPremium);

        // purchasing
        GameManager.Instance.GetComponent<Purchaser>().OnIAPPurchasedPremiumSuccessfully += OnPurchasedPremium;
        // Purchase success on the shared purchaser opens the matching thank-you message through
        // the handlers at the end of this class.
        GameManager.Instance.GetComponent<Purchaser>().OnIAPPurchasedRemoveAdsSuccessfully += OnPurchasedRemoveAds;
        GameManager.Instance.GetComponent<Purchaser>().OnIAPPurchasedBuyHintsSuccessfully += OnPurchasedBuyHints;
    }

    void OnEnable() {
        // Tying the listeners to the enabled state means a disabled panel stops reacting to moves,
        // wins and pickup arrival.
        EventManager.StartListening("MoveSokobanLevel", OnMoveSokobanLevel);
        EventManager.StartListening("WonSokobanLevel", OnWonSokobanLevel);
        EventManager.StartListening("ArrivedPickupPoint", OnArrivedPickingUp);
    }

    void OnDisable() {
        EventManager.StopListening("MoveSokobanLevel", OnMoveSokobanLevel);
        EventManager.StopListening("WonSokobanLevel", OnWonSokobanLevel);
        EventManager.StopListening("ArrivedPickupPoint", OnArrivedPickingUp);
    }

    void OnDestroy() {
        // Both looping sequences are killed so they stop driving objects of this panel once it is
        // gone.
        actionsSequence.Kill();
        polaroidJumpSequence.Kill();
    }


    /// <summary>
    /// Hides the HUD groups and the won text. The hand, polaroid and hint tag are not touched.
    /// </summary>
    void HideAll() {
        statContainer.SetActive(false);
        menuButtons.SetActive(false);
        functionButtons.SetActive(false);
        gameOverButtons.SetActive(false);

        wonText.gameObject.SetActive(false);
    }

    /// <summary>
    /// One loop lasts 5 s and holds two swipes from the tap point: first 150 right and 40 up, then
    /// 150 left and 40 down. Each swipe is a 0.5 s wait, a tap, a 1.5 s move while the hand fades
    /// over the first 0.75 s, and 0.5 s hidden.
    /// </summary>
    void RepeatMoveHand() {
        float beforeTapDuration = 0.5f;
        float moveDuration = 1.5f;
        float afterTapDuration = 0.5f;

        // The start is captured once in world space, so every loop resets the hand to where it
        // stood when the sequence was built.
        Vector3 startPosition = handImage.transform.position;
        Vector3 tapPosition = startPosition + new Vector3(0, 10f, 0);
        Vector3 endPositionBottomTop = tapPosition + new Vector3(-150, -40f, 0);
        Vector3 endPositionTopBottom = tapPosition + new Vector3(150, 40f, 0);

        actionsSequence = DOTween.Sequence();
        actionsSequence.SetLoops(-1);
        // The callbacks reset position, alpha and visibility before each swipe, so every repeat
        // starts the same way after the previous fade and hide.
        actionsSequence.AppendCallback(() => {
            handImage.transform.position = startPosition;
            handImage.GetComponent<CanvasGroup>().alpha = 1f;

            handImage.SetActive(true);
            tapImage.SetActive(false);
        });
        actionsSequence.AppendInterval(beforeTapDuration);
        actionsSequence.AppendCallback(() => {
            handImage.transform.position = tapPosition;
            tapImage.SetActive(true);

            // Disappearing as soon as tapped.
            handImage.GetComponent<CanvasGroup>().DOFade(0f, moveDuration / 2f)
                .SetEase(Ease.OutQuart);
        });
        // The move is appended, so the sequence waits its full 1.5 s. The fade started in the
        // callback above runs alongside it as a separate tween.
        actionsSequence.Append(handImage.transform.DOMove(endPositionTopBottom, moveDuration)
            .SetEase(Ease.OutQuart));
        actionsSequence.AppendCallback(() => {
            handImage.SetActive(false);
            tapImage.SetActive(false);
        });
        actionsSequence.AppendInterval(afterTapDuration);

        actionsSequence.AppendCallback(() => {
            handImage.transform.position = startPosition;
            handImage.GetComponent<CanvasGroup>().alpha = 1f;

            handImage.SetActive(true);
            tapImage.SetActive(false);
        });
        actionsSequence.AppendInterval(beforeTapDuration);
        actionsSequence.AppendCallback(() => {
            handImage.transform.position = tapPosition;
            tapImage.SetActive(true);

            // Disappearing as soon as tapped.
            handImage.GetComponent<CanvasGroup>().DOFade(0f, moveDuration / 2f)
                .SetEase(Ease.OutQuart);
        });
        actionsSequence.Append(handImage.transform.DOMove(endPositionBottomTop, moveDuration)
            .SetEase(Ease.OutQuart));
        actionsSequence.AppendCallback(() => {
            handImage.SetActive(false);
            tapImage.SetActive(false);
        });
        actionsSequence.AppendInterval(afterTapDuration);
    }

    /// <summary>
    /// Shows movesLength as the move count and also refreshes the hint label, keeping it current
    /// between timer ticks.
    /// </summary>
    void OnMoveSokobanLevel(int movesLength) {
        numMovesText.text = string.Format("{0}", movesLength);

        // remove hand
        if (handImage.activeSelf) {
            actionsSequence.Kill();
            handImage.SetActive(false);
        }

        this.UpdateTimerText();
    }

    void OnWonSokobanLevel() {
        // The win hides the play HUD and the banner. The game-over buttons appear only later, on
        // the pickup-point event.
        this.HideAll();

        GameManager.Instance.HideAdmobBannerAd();

        // firecracker
        GameObject fcp = Instantiate(UIManager.Instance.fireCrackerParticlePrefab);
        // Setting transform.parent keeps the particle's world position while making it a child of
        // this panel.
        fcp.transform.parent = this.transform;

        SoundManager.Instance.PlaySfx(SoundManager.Instance.unlockSound);

        wonText.gameObject.SetActive(true);
        // From() makes the text fly in from that world x to its placed position.
        // OnArrivedPickingUp later tweens it back out to the same x.
        wonText.transform.DOMoveX(640 * Screen.width / Screen.height / 2, 1f)
            .From()
            .SetEase(Ease.InOutElastic);

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonMoveSound);
    }

    public void OnButtonQuit() {
        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonContinue() {
        // Before showing LoadingPanel show rate first.
        int levelIndex = GameManager.Instance.playingLevelIndex;
        // Any nonzero stored value counts as rated. Until then, the rate panel comes up from index
        // 5 (the sixth level) on, and closing it leads on to the loading panel.
        bool isRated = PlayerPrefs.GetInt(Constants.PrefKeyIsRatedGame, 0) != 0;
        if (levelIndex >= 5 && !isRated) {
            UIManager.Instance.ShowRate();
        } else {
            UIManager.Instance.ShowLoading();
        }

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonUndo() {
        EventManager.TriggerEvent("UndoSokobanLevel");

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonReset() {
        EventManager.TriggerEvent("ResetSokobanLevel");

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }


    /// <summary>
    /// The Screenshots folder is deleted before a new capture, so no earlier capture stays in it.
    /// </summary>
    void OnArrivedPickingUp() {
        // delete screenshots directory
        string path = string.Format("{0}/Screenshots", Application.persistentDataPath);
        if (Directory.Exists(path)) {
            Directory.Delete(path, true);
        }
        GameManager.Instance.GetComponent<TakeScreenshot>().TakeShareScreenshot();

        // Without From(), the won text now tweens from its place out to that x. The game-over
        // buttons appear only when this exit finishes.
        wonText.transform.DOMoveX(640 * Screen.width / Screen.height / 2, 1f)
            .SetEase(Ease.InOutElastic)
            .OnComplete(() => {
                this.ShowGameOverButtons();

                SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonMoveSound);
            });
    }

    /// <summary>
    /// The buttons rise from 320 units below over 0.25 s. The polaroid waits those 0.25 s so it
    /// rises after them, then after a 2 s delay it jumps 4 units high three times every 0.5 s,
    /// without end.
    /// </summary>
    void ShowGameOverButtons() {
        gameOverButtons.SetActive(true);

        // menu button
        float duration = 0.25f;
        gameOverButtons.transform.DOLocalMoveY(-320f, duration)
            .From()
            .SetEase(Ease.InExpo)
            .OnComplete(() => {
                SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonMoveSound);
            });

        // polaroid
        if (File.Exists(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath)) {
            Texture2D tex = MiscUtil.LoadPNG(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath);
            polaroidImage.texture = tex;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(duration);
            sequence.Append(
                polaroid.transform.DOLocalMoveY(-320f, duration)
                .From()
                .SetEase(Ease.InOutBack));
            sequence.AppendCallback(() => {
                // The jump target is the polaroid's world position read after the rise has
                // finished, so it bounces in place.
                polaroidJumpSequence = polaroid.transform.DOJump(polaroid.transform.position, 4f, 3, 0.5f)
                    .SetDelay(2f)
                    .SetLoops(-1);
            });
        } else {    // screenshot image can be null when captured image has already disappeared
            // With no screenshot file, share is disabled and the polaroid hidden.
            wonShareButton.GetComponent<Button>().interactable = false;
            polaroid.SetActive(false);
        }
    }

    public void OnButtonShop() {
        UIManager.Instance.ShowShop();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonWonShare() {
        // With no file, the press does nothing at all, not even the click sound.
        if (File.Exists(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath)) {
            UIManager.Instance.ShowPolaroidShare();

            SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
        }
    }

    public void OnButtonOptions() {
        UIManager.Instance.ShowOptions();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }


    public void OnButtonCharactersList() {
        UIManager.Instance.ShowPickCharacter();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonChallengesList() {
        UIManager.Instance.ShowChallengesList();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }


    /// <summary>
    /// Same wipe-and-capture as on arrival. The share panel opens only after a 0.5 s delay, and
    /// only if the file exists by then.
    /// </summary>
    public void OnButtonShare() {
        // delete screenshots directory
        string path = string.Format("{0}/Screenshots", Application.persistentDataPath);
        if (Directory.Exists(path)) {
            Directory.Delete(path, true);
        }
        GameManager.Instance.GetComponent<TakeScreenshot>().TakeShareScreenshot();

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(() => {
            if (File.Exists(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath)) {
                UIManager.Instance.ShowPolaroidShare();

                SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
            }
        });
    }

    public void OnButtonRate() {
        GameManager.Instance.RateGame();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonHint() {
        // A press while a hint is showing just hides it and spends nothing.
        if (GameManager.Instance.isShowingHint) {
            GameManager.Instance.GetComponent<SokobanMapManager>().HideHint();
        } else {
            // premium
            bool isPremium = PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 1? true : false;
            if (isPremium == true) {
                GameManager.Instance.GetComponent<SokobanMapManager>().ShowHint();
            } else {    // not premium
                int currentNumOfHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints, GameManager.Instance.numRewardedHintsByDefault);

                // With hints banked, one is spent and saved before the label refreshes, so 3
                // becomes 2.
                if (currentNumOfHints > 0) {
                    GameManager.Instance.GetComponent<SokobanMapManager>().ShowHint();
                    --currentNumOfHints;
                    PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, currentNumOfHints);
                    PlayerPrefs.Save();

                    this.UpdateTimerText();
                } else {    // remained num of hints == 0
                    // With none left, a ready free hint is shown at once and the rest of the
                    // waiting reward is banked; numRewardedHintsByWaiting of 5 takes the count
                    // from 0 to 4.
                    bool isAvailable = GameManager.Instance.GetComponent<FreeHintManager>().IsFreeHintAvailable();
                    if (isAvailable) {
                        GameManager.Instance.GetComponent<SokobanMapManager>().ShowHint();

                        // currentNumOfHints is zero here, so add num - 1
                        currentNumOfHints += GameManager.Instance.numRewardedHintsByWaiting - 1;
                        PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, currentNumOfHints);
                        PlayerPrefs.Save();

                        this.UpdateTimerText();
                    } else {    // not available free hint
                        // just open shop panel when pressing hint button
                        UIManager.Instance.ShowShop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the label. With hints banked it shows the count, blinking while a hint is on screen.
    /// Otherwise it shows a blinking "+N FREE" when a free hint is ready, or else the steady wait
    /// time left from FreeHintManager.
    /// </summary>
    void UpdateTimerText() {
        int currentNumOfHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints, GameManager.Instance.numRewardedHintsByDefault);
        if (currentNumOfHints > 0) {
            if (GameManager.Instance.isShowingHint) {
                hintStatusTag.GetComponent<BlinkingButton>().StartBlinking();
            } else {
                hintStatusTag.GetComponent<BlinkingButton>().StopBlinking();
            }

            hintStatusTag.GetComponentInChildren<Text>().text = string.Format("{0}", currentNumOfHints);
        } else {
            bool isAvailable = GameManager.Instance.GetComponent<FreeHintManager>().IsFreeHintAvailable();
            if (isAvailable) {
                hintStatusTag.GetComponent<BlinkingButton>().StartBlinking();
                hintStatusTag.GetComponentInChildren<Text>().text = string.Format("+{0} FREE", GameManager.Instance.numRewardedHintsByWaiting);
            } else {
                hintStatusTag.GetComponent<BlinkingButton>().StopBlinking();
                hintStatusTag.GetComponentInChildren<Text>().text = string.Format("{0}", GameManager.Instance.GetComponent<FreeHintManager>().FreeHintTimeSpanLeft());
            }
        }
    }

    void OnPurchasedPremium() {
        UIManager.Instance.ShowThankYouPurchasing(Purchaser.kProductIDPremium);

        hintStatusTag.SetActive(false);
        // OnButtonHint never spends hints for premium, so the counter is hidden and its
        // once-a-second refresh is stopped.
        this.CancelInvoke("UpdateTimerText");
    }

    void OnPurchasedRemoveAds() {
        UIManager.Instance.ShowThankYouPurchasing(Purchaser.kProductIDRemoveAds);
    }

    void OnPurchasedBuyHints() {
        UIManager.Instance.ShowThankYouPurchasing(Purchaser.kProductIDBuyHints);
    }
}
