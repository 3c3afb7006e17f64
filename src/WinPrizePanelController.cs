/*
 * Shows the coin cost of a prize and opens it through events. The button raises
 * ClickedButtonOpenPokeball. While the panel is enabled, TouchedPokeball hides its controls and
 * deducts the cost, and OpenedPokeball hides all UI and raises UnlockRandomCharacter.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WinPrizePanelController : MonoBehaviour
{
    public GameObject closeButton;
    public GameObject openPrizeButton;
    public GameObject pokeball;

    public Text numCoinsToWinPrizeText;

    // Use this for initialization
    void Start()
    {
        numCoinsToWinPrizeText.text = string.Format("{0}", GameManager.Instance.numCoinsToWinPrize);

        // Show top left corner coin score text
        UIManager.Instance.ShowCoinStat();
    }

    void OnEnable()
    {
        // Subscribes while enabled and unsubscribes in OnDisable, so a disabled panel does not
        // react to pokeball events.
        EventManager.StartListening("TouchedPokeball", OnTouchedPokeball);
        EventManager.StartListening("OpenedPokeball", OnOpenedPokeball);
    }

    void OnDisable()
    {
        EventManager.StopListening("TouchedPokeball", OnTouchedPokeball);
        EventManager.StopListening("OpenedPokeball", OnOpenedPokeball);
    }

    void OnTouchedPokeball()
    {
        closeButton.SetActive(false);
        openPrizeButton.SetActive(false);

        // Hide coin score status in the top left corner
        UIManager.Instance.HideCoinStat();

        // Subtract coins on opening pokeball
        GameManager.Instance.numCoins -= GameManager.Instance.numCoinsToWinPrize;
        // Refreshes the shown total after the deduction, for example 250 coins minus a cost of 100
        // shows 150.
        UIManager.Instance.UpdateCoinScore();
    }

    void OnOpenedPokeball()
    {
        // Hide all UI
        UIManager.Instance.HideAll();

        // Unlocking is left to whatever listens for UnlockRandomCharacter.
        EventManager.TriggerEvent("UnlockRandomCharacter");
    }

    // UI EVENTS
    public void OnButtonOpenPrize()
    {
        // Trigger open pokeball
        EventManager.TriggerEvent("ClickedButtonOpenPokeball");

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonClose()
    {
        UIManager.Instance.CloseWinPrize();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }
}
