/*
 * Sets a cooldown between free hints using PlayerPrefs. Each request advances a counter that picks
 * the next wait from timeSpans, falling back to 15 minutes once the array runs out, and stamps the
 * current time. Availability and the countdown compare UnbiasedTime's current time with that
 * stamp. The first read of the stamp writes the current time, so the first wait starts then.
 */
using UnityEngine;
using System;
using System.Globalization;


public class FreeHintManager : MonoBehaviour
{
    public int[] timeSpans;

	void Start () 
	{
	}

    public bool IsFreeHintAvailable()
    {
        DateTime lastFreeHintDate = LastFreeHintDate();
        // The wait is stored in minutes and compared in seconds. timeSpans[0] = 30 needs 1800
        // seconds.
        if (UnbiasedTime.Instance.Now().Subtract(lastFreeHintDate).TotalSeconds >= (MinutesRequiredForNextFreeHint() * 60))
        {
            return true;
        }
        return false;
    }

    public string FreeHintTimeSpanLeft()
    {
        string result = "0m";
        if (!IsFreeHintAvailable())
        {
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime lastFreeHintDate = LastFreeHintDate();
            DateTime nextFreeHintFinally = lastFreeHintDate.AddMinutes(MinutesRequiredForNextFreeHint());
            TimeSpan span = nextFreeHintFinally.Subtract(now);
            if (span.TotalHours >= 1)
            {
                // One minute is added in the hour branch, so 1h 30m 20s left shows as "1h:31m".
                // Under an hour, 12m 5s shows as "12m:5s".
                span = span.Add(TimeSpan.FromMinutes(1));
                result = string.Format("{0}h:{1}m", (int)span.TotalHours, span.Minutes);
            }
            else
            {
                result = string.Format("{0}m:{1}s", span.Minutes, span.Seconds);
            }
        }
        return result;
    }

    // This called from challenge panel
    public void RequestNewFreeHints()
    {
        // The index advances and the clock restarts every time this runs; availability is checked
        // only in IsFreeHintAvailable.
        int lastHintSpanIndex = PlayerPrefs.GetInt(Constants.PrefKeyLastHintSpanIndex, 0);
        PlayerPrefs.SetInt(Constants.PrefKeyLastHintSpanIndex, lastHintSpanIndex + 1);
        DateTime lastFreeHintDate = UnbiasedTime.Instance.Now();
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Convert.ToString(lastFreeHintDate, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private int MinutesRequiredForNextFreeHint()
    {
        int result = -1;
        // A missing key reads as 0, so the first wait is timeSpans[0].
        int numHintsConsumed = PlayerPrefs.GetInt(Constants.PrefKeyLastHintSpanIndex);
        if (numHintsConsumed < timeSpans.Length)
        {
            result = timeSpans[numHintsConsumed];
        }
        else
        {
            result = 15; // Only 15 minutes from now on
        }
        return result;
    }

    private DateTime LastFreeHintDate()
    {
        if (PlayerPrefs.HasKey(Constants.PrefKeyLastFreeHintDate))
        {
            return Convert.ToDateTime(PlayerPrefs.GetString(Constants.PrefKeyLastFreeHintDate), CultureInfo.InvariantCulture);
        }
        DateTime now = UnbiasedTime.Instance.Now();
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Convert.ToString(now, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        return now;
    }
}
