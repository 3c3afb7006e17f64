using UnityEngine;
using System;
using System.Globalization;

public class ChallengeManager : MonoBehaviour
{
    public int[] challengeSpans;
    public int[] rewardValues;
    public int minRewardValue = 20;
    public int maxRewardValue = 50;

	void Start () 
	{
        int numFinishedChallenges = PuzzleLoader.GetFinishedLevelsCollection().levels.Length;
        PlayerPrefs.SetInt(Constants.PrefKeyNumFinishedChallenges, numFinishedChallenges);
        PlayerPrefs.Save();
	}

    public bool IsChallengeAvailable()
    {
        DateTime lastFinishedChallengeDate = LastFinishedChallengeDate();
        if (UnbiasedTime.Instance.Now().Subtract(lastFinishedChallengeDate).TotalSeconds >= (MinutesRequiredForNextChallenge() * 60))
        {
            return true;
        }
        return false;
    }

    public void CheatTimer()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime yesterday = now.AddDays(-1);
        PlayerPrefs.SetString(Constants.PrefKeyLastFinishedChallengeDate, Convert.ToString(yesterday, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    public string ChallengeTimeSpanLeft()
    {
        string result = "0m";
        if (!IsChallengeAvailable())
        {
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime lastFinishedChallengeDate = LastFinishedChallengeDate();
            DateTime nextChallengeFinally = lastFinishedChallengeDate.AddMinutes(MinutesRequiredForNextChallenge());
            TimeSpan span = nextChallengeFinally.Subtract(now);
            if (span.TotalHours >= 1)
            {
                span = span.Add(TimeSpan.FromMinutes(1));
                result = string.Format("{0}h {1}m", (int)span.TotalHours, span.Minutes);
            }
            else
            {
                result = string.Format("{0}m {1}s", span.Minutes, span.Seconds);
            }
        }
        return result;
    }

    // This called from challenge panel
    public void RequestChallenge()
    {
        if (IsChallengeAvailable())
        {
            // Trigger window that asks player watch a reward video
            int numFinishedChallenges = PlayerPrefs.GetInt(Constants.PrefKeyNumFinishedChallenges) - 1; // because when the last challenge was consumed, the numFinishedChallenges is increased by 1 but number challenge yet has not consumed. Our aim is to get reward value of current challege.
            EventManager.TriggerEvent("RequestChallenge", GetChallengeRewardValue(numFinishedChallenges >= 0 ? numFinishedChallenges : 0));
        }
    }

	// After received a reward (by watching video for example), consume the challenge immediately before any number of coins is rewarded, no fraud can be done in this case.
    // Because we calculated current challenge's reward value already before we requested this challege
    public void ConsumeChallenge()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        PlayerPrefs.SetString(Constants.PrefKeyLastFinishedChallengeDate, Convert.ToString(now, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        PuzzleLoader.LoadNextSokobanLevel();
        int numFinishedChallenges = PuzzleLoader.GetFinishedLevelsCollection().levels.Length;
        PlayerPrefs.SetInt(Constants.PrefKeyNumFinishedChallenges, numFinishedChallenges);
        PlayerPrefs.Save();
    }

    public int GetChallengeRewardValue(int spanIndex)
    {
        int result = 0;
        if (spanIndex < rewardValues.Length)
        {
            result = rewardValues[spanIndex];
        }
        else
        {
            // default
            result = UnityEngine.Random.Range(minRewardValue, maxRewardValue);
            // round to 5
            result = Mathf.RoundToInt(result / 5f) * 5;
        }
        return result;
    }

    private int MinutesRequiredForNextChallenge()
    {
        int result = -1;
        int numFinishedChallenges = PlayerPrefs.GetInt(Constants.PrefKeyNumFinishedChallenges);
        if (numFinishedChallenges < challengeSpans.Length)
        {
            result = challengeSpans[numFinishedChallenges];
        }
        else
        {
            result = 60 * 12; // Only 12 hours from now on
        }
        return result;
    }

    private DateTime LastFinishedChallengeDate()
    {
        if (PlayerPrefs.HasKey(Constants.PrefKeyLastFinishedChallengeDate))
        {
            return Convert.ToDateTime(PlayerPrefs.GetString(Constants.PrefKeyLastFinishedChallengeDate), CultureInfo.InvariantCulture);
        }
        DateTime now = UnbiasedTime.Instance.Now();
        PlayerPrefs.SetString(Constants.PrefKeyLastFinishedChallengeDate, Convert.ToString(now, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        return now;
    }
}
