/*
 * Shows a three-row ladder of consecutive-day rewards, highlights today's row and pays out today's
 * reward. The row layout comes from the saved days-in-a-row count, which defaults to 2. Earlier
 * rows are dimmed and faded, later rows are dimmed but fully opaque, and reward amounts come from
 * DailyRewardManager. Collecting either bursts coins or, for a non-positive reward, hides the UI
 * and raises the random character unlock event. Either way it then consumes the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPanelController : MonoBehaviour 
{

    public GameObject closeButton;
    public GameObject collectButton;
    public GameObject continueButton;
    public GameObject[] rows;


    /// <summary>
    /// This is the slot in rows that holds today's reward. Rows before it show earlier days and
    /// rows after it show later days.
    /// </summary>
    private int activeRowIndex; // 0, 1 or 2

	
	void Start () 
    {
        Singleton<UIManager>.Instance.ShowCoinStat();

        collectButton.SetActive(true);
        continueButton.SetActive(false);
        closeButton.SetActive(true);

        InitDaysInARowList();
    }

    // Init rows based on the "daysInARow" value
    private void InitDaysInARowList()
    {
        int daysInARowValue = PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow, 2);
        // For example, a count of 2 gives row 0, a count of 3 gives row 1, and 7 gives row 2.
        // Counts below 2 also give row 0.
        if (daysInARowValue < 2)
        {
            activeRowIndex = 0;
        }
        else if (daysInARowValue >= 2 && daysInARowValue < 4)
        {
            activeRowIndex = daysInARowValue - 2;
        }
        else // daysInARowValue >= 4
        {
            activeRowIndex = 2;
        }

        // Show previous days
        for (int i = activeRowIndex - 1; i >= 0; i--)
        {
            rows[i].GetComponent<RawImage>().color = new Color(0.0627451f, 0.0627451f, 0.0627451f, 0.7529412f);
            rows[i].GetComponent<CanvasGroup>().alpha = 0.3f;
            // A row's day equals today's count plus its distance from the active row. With a count
            // of 7 and row 2 active, rows 0 and 1 show days 5 and 6.
            UpdateRow(rows[i], daysInARowValue + i - activeRowIndex);
        }

        // Show today's row
        if (activeRowIndex >= 0)
        {
            rows[activeRowIndex].GetComponent<RawImage>().color = new Color(242f/255f, 128f/255f, 8f/255f, 240f/255f);
            rows[activeRowIndex].GetComponent<CanvasGroup>().alpha = 1f;
            UpdateRow(rows[activeRowIndex], daysInARowValue);
        }

        // Show next days (locked)
        for (int i = Mathf.Max(activeRowIndex + 1, 0); i < rows.Length; i++)
        {
            // Later rows share the dim colour but keep full alpha; only earlier rows are faded to
            // 0.3.
            rows[i].GetComponent<RawImage>().color = new Color(0.0627451f, 0.0627451f, 0.0627451f, 0.7529412f);
            rows[i].GetComponent<CanvasGroup>().alpha = 1f;
            UpdateRow(rows[i], daysInARowValue + i - activeRowIndex);
        }
    }

    private void UpdateRow(GameObject row, int daysInARowValue)
    {
        int rewardValue = Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().GetDailyRewardValue(daysInARowValue);
        // A negative reward shows "????" and hides the coin icon.
        if (rewardValue < 0) // Last row (hidden)
        {
            row.transform.Find("RewardValueText").GetComponent<Text>().text = "????";
            row.transform.Find("CoinImage").gameObject.SetActive(false);
        }
        else
        {
            row.transform.Find("RewardValueText").GetComponent<Text>().text = string.Format("{0}", rewardValue);
            row.transform.Find("CoinImage").gameObject.SetActive(true);
        }


        row.transform.Find("DaysInARowText").GetComponent<Text>().text = string.Format("{0} Days in a Row", daysInARowValue);
    }

    public void OnButtonCollectDailyReward()
    {
        collectButton.SetActive(false);
        closeButton.SetActive(false);

        // Toggle active row
        rows[activeRowIndex].GetComponent<RawImage>().color = new Color(0.0627451f, 0.0627451f, 0.0627451f, 0.7529412f);
        rows[activeRowIndex].GetComponent<CanvasGroup>().alpha = 0.3f;

        int daysInARowValue = PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow, 2);
        int rewardValue = Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().GetDailyRewardValue(daysInARowValue);

        // Zero and negative rewards both take the hidden-reward branch.
        if (rewardValue > 0)
        {
            Singleton<UIManager>.Instance.BurstCoins(rewardValue);
            continueButton.SetActive(true);
        }
        else // hidden reward
        {
            Singleton<UIManager>.Instance.HideAll();

            EventManager.TriggerEvent("UnlockRandomCharacter");
        }

        // Runs after both branches, so the reward is consumed whether coins or a character were
        // given.
        Singleton<GameManager>.Instance.GetComponent<DailyRewardManager>().ConsumeDailyReward();

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonContinue()
    {
        // After coins are collected, Continue moves on to the next game.
        Singleton<GameManager>.Instance.NextGame();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonClose()
    {
        Singleton<UIManager>.Instance.CloseDailyReward();

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
