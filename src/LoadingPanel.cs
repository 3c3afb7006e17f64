/*
 * Plays the loading animation. The logo runs in from the left, waits, then runs out to the right.
 * The panel then fades while the next game is signalled, and finally closes, possibly followed by
 * an interstitial ad.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingPanel : MonoBehaviour
{
    public Transform logo;

    void Start()
    {
        Sequence logoSequence = DOTween.Sequence();
        
        // Move in logo
        logo.localPosition = new Vector3(-1000f, -60f, -600f);

        float logoRunDuration = 0.5f;
        // This tween runs outside the sequence; the sequence only mirrors its 0.5 s with an
        // interval, so the run-out callback fires at 1.5 s.
        logo.DOLocalMoveX(0f, logoRunDuration).SetEase(Ease.InBack);

        logoSequence.AppendInterval(logoRunDuration);

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonMoveSound);

        float logoWaitDuration = 1f;
        logoSequence.AppendInterval(logoWaitDuration);

        // Move out logo
        logoSequence.AppendCallback(() =>
        {
            logo.DOLocalMoveX(1000f, logoRunDuration).SetEase(Ease.OutBack);
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonMoveSound);
        });

        logoSequence.AppendInterval(logoRunDuration);

        float fadeDuration = 1f;
        logoSequence.AppendCallback(() =>
        {
            GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).SetEase(Ease.OutBack);
        });

        // next game signal
        logoSequence.AppendCallback(() =>
        {
            // Fires at 2.0 s, together with the start of the 1 s fade.
            EventManager.TriggerEvent("NextGame");
        });

        logoSequence.AppendInterval(fadeDuration);
        logoSequence.AppendCallback(() => 
        {
            // Runs at 3.0 s, once the fade has finished.
            Singleton<UIManager>.Instance.CloseLoading();

            // don't show interstitial ad when starting first 3 levels, give the chance to use tutorial
            if (Singleton<GameManager>.Instance.playingLevelIndex > 2)
            {
                Singleton<GameManager>.Instance.ShowInterstitialAd();
            }
        });
    }
}
