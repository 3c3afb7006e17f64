/*
 * Drives the free-gift panel through named EventManager events. The open button raises
 * ClickedButtonGiftBox. A TouchedGiftBox event hides that button, and an OpenedGiftBox event
 * carrying a coin count consumes the gift and shows the reward. Listeners are added in OnEnable
 * and removed in OnDisable, so the panel reacts only while it is active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FreeGiftPanelController : MonoBehaviour 
{
    public GameObject numCoinsRewardedContainer;
    public GameObject openGiftButton;
    public GameObject continueButton;
    public GameObject timeLeftText;



    void Start () 
    {
        Singleton<UIManager>.Instance.ShowCoinStat();

        numCoinsRewardedContainer.SetActive(false);
        openGiftButton.SetActive(true);
        continueButton.SetActive(false);
        timeLeftText.SetActive(false);
    }

    void OnEnable()
    {
        EventManager.StartListening("TouchedGiftBox", OnTouchedGiftBox);
        EventManager.StartListening("OpenedGiftBox", OnOpenedGiftBox);
    }

    void OnDisable()
    {
        EventManager.StopListening("TouchedGiftBox", OnTouchedGiftBox);
        EventManager.StopListening("OpenedGiftBox", OnOpenedGiftBox);
    }

    private void OnTouchedGiftBox()
    {
        openGiftButton.SetActive(false);
    }

    private void OnOpenedGiftBox(int numRewardedCoins)
    {
        // The gift is consumed before the time-left text below is built from GiftManager.
        Singleton<GameManager>.Instance.GetComponent<GiftManager>().ConsumeFreeGift();

        // Show the fire fraker effect
        GameObject go = Instantiate(Singleton<UIManager>.Instance.fireCrackerParticlePrefab);
        go.transform.parent = this.transform;

        // Show coins burst effect
        Singleton<UIManager>.Instance.BurstCoins(numRewardedCoins);

        // Show the num of rewarded coins
        numCoinsRewardedContainer.SetActive(true);
        numCoinsRewardedContainer.GetComponentInChildren<Text>().text = string.Format("{0}", numRewardedCoins);
        numCoinsRewardedContainer.transform.DOPunchScale(new Vector3(2, 2, 2), 0.5f, 30, 1);
        // After the 0.5 s punch, this scale tween loops forever (-1) in yoyo mode between the
        // current scale and 1.2.
        numCoinsRewardedContainer.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1f).SetDelay(0.5f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);

        // Show buttons Continue
        continueButton.SetActive(true);
        timeLeftText.SetActive(true);
        timeLeftText.GetComponent<Text>().text = string.Format("Next Free Gift in {0}", Singleton<GameManager>.Instance.GetComponent<GiftManager>().FreeGiftTimeSpanLeft());
    }

    public void OnButtonOpenGiftBox()
    {
        EventManager.TriggerEvent("ClickedButtonGiftBox");
    }

    public void OnButtonClose()
    {
        Singleton<UIManager>.Instance.CloseFreeGift();
        // Closing does not end the flow; it goes on to the GameOver2 panel.
        Singleton<UIManager>.Instance.ShowGameOver2();

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
