/*
 * Offers a second chance after losing, with a one-second countdown that leads to GameOver2 when it
 * reaches zero. The player can revive by spending a coin cost derived from the score, or by
 * watching a rewarded ad. The countdown runs through InvokeRepeating and is cancelled when coins
 * are spent, when an ad starts and when it runs out. Start also slides the two buttons in from
 * opposite sides.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DG.Tweening;

public class GameOver1PanelController : MonoBehaviour 
{
    public Text countDownText;

    public GameObject useCoinsButton;
    public Text useCoinsButtonText;
    public GameObject watchAdButton;


    private int numCoinsToRevive;
    /// <summary>
    /// The countdown starts from this public value, 9 by default, and drops by one each second.
    /// </summary>
    public int numCountDown = 9;


    void Start()
    {
        Singleton<UIManager>.Instance.ShowCoinStat();

        countDownText.text = "" + numCountDown;

                // compute num of coins required to use coins
        // conditions:
        // - score / 25
        // - but can never below MIN_NUM_COINS_TO_USE (3)
        int MIN_NUM_COINS_TO_USE = 3;
        // Integer division, with a minimum of 3. A score of 200 costs 8 coins, while a score of 60
        // gives 2 and is raised to 3.
        numCoinsToRevive = Singleton<GameManager>.Instance.score / 25;
        numCoinsToRevive = (numCoinsToRevive > MIN_NUM_COINS_TO_USE) ? numCoinsToRevive : MIN_NUM_COINS_TO_USE;

        useCoinsButtonText.text = string.Format("Yes, Use {0} coins", numCoinsToRevive);

        // Run count down method
        InvokeRepeating("CountDown", 1, 1);


        // Intro button animation
        float lowestTransformX = -640 * Screen.width / Screen.height / 2;
        // These are ints, so the whole expression uses integer division. On a 720x1280 screen,
        // -640*720/1280/2 gives -180 and the high bound gives 180.
        float highestTransformX = 640 * Screen.width / Screen.height / 2;
        // With From, each button starts at the given X and tweens to its placed position.
        useCoinsButton.transform.DOMoveX(lowestTransformX, 1f).From().SetEase(Ease.InOutElastic);
        watchAdButton.transform.DOMoveX(highestTransformX, 1f).From().SetEase(Ease.InOutBack);
    }

    public void OnButtonUseCoinsToContinue()
    {
        int totalCoins = Singleton<GameManager>.Instance.numCoins;

        // An exact balance is enough to revive.
        if (totalCoins >= numCoinsToRevive)
        {
            // cancel count down invoke
            CancelInvoke("CountDown");

            // deduct the num of coins
            Singleton<GameManager>.Instance.numCoins -= numCoinsToRevive;
            Singleton<UIManager>.Instance.UpdateCoinScore();
            Singleton<GameManager>.Instance.NextGame();
        }
        else
        {
            // punch the coins
            Singleton<UIManager>.Instance.numCoinsText.transform.localScale = Vector3.one;
            Singleton<UIManager>.Instance.numCoinsText.transform.DOPunchScale(new Vector3(2, 2, 2), 0.5f, 10, 1);

            // no enough coins sound
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.uhohSound);
        }
    }

    public void OnButtonWatchAdToContinue()
    {
        // The click sound plays even when no ad is ready.
        ShowRewardedAd();

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    private void CountDown()
    {
        numCountDown--;
        countDownText.text = "" + numCountDown;

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.countSound);

        if(numCountDown <= 0)
        {
            CancelInvoke("CountDown");
            Singleton<GameManager>.Instance.GameOver2();
        }
    }

    public void ShowRewardedAd()
    {
        // If no ad is ready, nothing happens and the countdown keeps running.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Stop count down
            CancelInvoke("CountDown");

            var options = new ShowOptions { resultCallback = HandleRewardedAdShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleRewardedAdShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video continues the game; skipped and failed results just log.
            case ShowResult.Finished:
                Debug.Log("Video completed. Offer a reward to the player.");
                Singleton<GameManager>.Instance.NextGame();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }
}
