/*
 * Loops a two-part hint animation in which a hand taps and then slides toward the options side and
 * then the character side. It also slides the left and right button groups in from off-screen and
 * refreshes the challenge status tag once per second. Start builds the looping DOTween sequence
 * held in actionsSequence, and OnDestroy kills it. UpdateTimerText reads challenge state from the
 * ChallengeManager on the GameManager and either marks the tag NEW or shows the time left. The
 * button handlers pass navigation to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialPanelController : MonoBehaviour
{
    public GameObject handImage;
    public GameObject tapImage;

    public GameObject leftButtonsGroup;
    public GameObject rightButtonsGroup;

    public GameObject statusTag;

    public GameObject selectCharacterButton;

    Sequence actionsSequence;

    // Use this for initialization
    void Start()
    {
        this.RepeatMoveHand();

        // From() makes the tween start at this x and end at the current one. Screen sizes are
        // ints, so the maths is integer division: at 1080x1920, -640*1080/1920 = -360, /2 = -180,
        // minus 120 gives -300.
        this.leftButtonsGroup.transform.DOLocalMoveX(-640 * Screen.width / Screen.height/2 - 120, .5f)
            .SetEase(Ease.InOutBack).From().SetDelay(.5f);

        // Mirror of the left group: at 1080x1920 it starts at x = +300 and slides back to its
        // current position.
        this.rightButtonsGroup.transform.DOLocalMoveX(640 * Screen.width / Screen.height/2 + 120, .5f)
            .SetEase(Ease.InOutBack).From().SetDelay(.5f);

        // Runs UpdateTimerText at once and then every second.
        InvokeRepeating("UpdateTimerText", 0, 1);
    }

    /// <summary>
    /// One cycle is reset, wait 0.5 s, tap, a 1.5 s move toward options, hide, and a 0.5 s pause,
    /// then the same toward the character button. Callbacks take no time, so a cycle lasts 5 s, and
    /// SetLoops(-1) repeats it forever.
    /// </summary>
    void RepeatMoveHand()
    {
        var intervalBetweenHalfMoves = .5f;
        var moveDuration = 1.5f;
        var pauseDuration = .5f;

        // Captured once, when the sequence is built, from the world position, so every loop
        // returns the hand to this same spot.
        Vector3 startPosition = handImage.transform.position; // position of hand image
        Vector3 tapPosition = startPosition + new Vector3(0, 10f, 0); // position when user tap

        // move position from position A to position B
        Vector3 tapCharacterPosition = tapPosition + new Vector3(-150, -40, 0);
        // World offsets from the tap spot: the options target is 150 right and 40 up, and the
        // character target is 150 left and 40 down.
        Vector3 tapOptionsPosition = tapPosition + new Vector3(150, 40, 0);

        // Create a sequence that holds all the actions
        actionsSequence = DOTween.Sequence().SetLoops(-1);

        // Reset hand position
        actionsSequence.AppendCallback(() =>
        {
            // Alpha must be restored because the previous half left the CanvasGroup faded to 0.
            handImage.transform.position = startPosition;
            handImage.GetComponent<CanvasGroup>().alpha = 1;
            handImage.SetActive(true);
            tapImage.SetActive(false);
        });

        // Stay in place for a while
        actionsSequence.AppendInterval(intervalBetweenHalfMoves);

        // Tap
        actionsSequence.AppendCallback(() =>
        {
            // The fade is a separate tween outside the sequence, lasting half the move (0.75 s)
            // and running alongside the DOMove appended next.
            handImage.transform.position = tapPosition;
            tapImage.SetActive(true);
            // Fade out
            handImage.GetComponent<CanvasGroup>().DOFade(0, moveDuration / 2).SetEase(Ease.OutQuart);
        });

        // Move hand to the options button
        actionsSequence.Append(handImage.transform.DOMove(tapOptionsPosition, moveDuration)
                               .SetEase(Ease.OutQuart));

        // Hides both images once the move ends, so the jump back to the start is not seen.
        actionsSequence.AppendCallback(() =>
        {
            handImage.SetActive(false);
            tapImage.SetActive(false);
        });

        actionsSequence.AppendInterval(pauseDuration);

        ////////// second half move //////////
        actionsSequence.AppendCallback(() =>
        {
            // The second half repeats the first, aiming at the character button instead.
            handImage.transform.position = startPosition;
            handImage.GetComponent<CanvasGroup>().alpha = 1;
            handImage.SetActive(true);
            tapImage.SetActive(false);
        });

        // Stay in place for a while
        actionsSequence.AppendInterval(intervalBetweenHalfMoves);

        // Tap
        actionsSequence.AppendCallback(() =>
        {
            handImage.transform.position = tapPosition;
            tapImage.SetActive(true);
            // Fade out
            handImage.GetComponent<CanvasGroup>().DOFade(0, moveDuration / 2).SetEase(Ease.OutQuart);
        });

        // Move hand to the character button
        actionsSequence.Append(handImage.transform.DOMove(tapCharacterPosition, moveDuration)
                               .SetEase(Ease.OutQuart));

        actionsSequence.AppendCallback(() =>
        {
            handImage.SetActive(false);
            tapImage.SetActive(false);
        });

        // Pause
        actionsSequence.AppendInterval(pauseDuration);
    }

    void OnDestroy()
    {
        // The sequence loops without end, so it is killed here to stop it driving the hand after
        // the panel is gone.
        actionsSequence.Kill();
    }

    /// <summary>
    /// StartBlinking is called on every tick that takes its branch, not only when the availability
    /// changes.
    /// </summary>
    void UpdateTimerText()
    {
        bool isChallengeAvailable = GameManager.Instance.GetComponent<ChallengeManager>().IsChallengeAvailable();
        if (isChallengeAvailable)
        {
            statusTag.GetComponent<BlinkingButton>().StartBlinking();
            statusTag.GetComponentInChildren<Text>().text = "NEW";
        }
        else
        {
            // Shows whatever ChallengeTimeSpanLeft returns, through its default string conversion.
            statusTag.GetComponentInChildren<Text>().text = string.Format("{0}",
                                                GameManager.Instance.GetComponent<ChallengeManager>().ChallengeTimeSpanLeft());
            selectCharacterButton.GetComponent<BlinkingButton>().StartBlinking();
        }
    }

    // UI EVENTS
    public void OnButtonPickCharacter()
    {
        UIManager.Instance.ShowPickCharacter();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonOptions()
    {
        UIManager.Instance.ShowOptions();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonChallengesList()
    {
        // Unlike the other handlers, this one plays no click sound.
        UIManager.Instance.ShowChallengesList();
    }
}
