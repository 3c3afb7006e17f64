/*
 * Tracks a reward that can be claimed once every 24 hours, plus a days-in-a-row streak, both kept
 * in PlayerPrefs. Availability and the countdown text compare UnbiasedTime's current time with the
 * stored last-claim date. ConsumeDailyReward saves the new streak and the claim time together, and
 * only while a reward is available. Once a claim is saved, CurrentDaysInARow measures from that
 * new date and returns 2, so a streak meant for display has to be read before consuming.
 * GetDailyRewardValue turns a streak into an amount.
 */
using UnityEngine;
using System;
using System.Globalization;

public class DailyRewardManager : MonoBehaviour
{
    public int[] daysInARowRewards;
    public int defaultReward = 100;

    public bool IsDailyRewardAvailable()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime lastReceivedDailyRewardDate = LastReceivedDailyRewardDate();
        Debug.Log("Last Daily Reward Day: " + lastReceivedDailyRewardDate);
        Debug.Log("Currrent Daily Reward Day: " + now);
        TimeSpan passedSpan = now.Subtract(lastReceivedDailyRewardDate);
        int MIN_SECONDS = 24 * 60 * 60;
        // Math.Abs lets a stored date that is 24 or more hours in the future, for example after
        // the clock moved back, also count as available.
        if (Math.Abs(passedSpan.TotalSeconds) >= MIN_SECONDS)
        {
            Debug.Log("New Daily Reward Available!");
            return true;
        }
        Debug.Log("Daily Reward Not Available!");
        return false;
    }


    public string DailyRewardTimeSpanLeft()
    {
        // The empty string is what callers get while the reward is available.
        string result = string.Empty;
        if (!IsDailyRewardAvailable())
        {
            int MIN_MINUTES = 24 * 60;
            DateTime lastReceivedDailyRewardDate = LastReceivedDailyRewardDate();
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime nextDailyRewardDate = lastReceivedDailyRewardDate.AddMinutes(MIN_MINUTES);
            TimeSpan span = nextDailyRewardDate.Subtract(now);
            // span.Hours is only the hour part (0 to 23), so 5h 20m gives "5h:20m". Under an hour
            // only minutes are shown, so 45m 30s gives "45m".
            if (span.Hours > 0)
            {
                result = string.Format("{0}h:{1}m", span.Hours, span.Minutes);
            }
            else
            {
                result = string.Format("{0}m", span.Minutes);
            }
        }
        return result;
    }

    // This called from ad watched event
    public void ConsumeDailyReward()
    {
        if (IsDailyRewardAvailable())
        {
            DateTime now = UnbiasedTime.Instance.Now();
            // The streak is computed before the date is overwritten, because CurrentDaysInARow
            // measures from the previous claim.
            int record = CurrentDaysInARow();
            PlayerPrefs.SetInt(Constants.PrefKeyLastDailyRewardDaysInARow, record);
            PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Convert.ToString(now, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    public int CurrentDaysInARow()
    {
        // A missing key reads as 1.
        int result = PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow, 1);
        DateTime lastReceivedDailyRewardDate = LastReceivedDailyRewardDate();
        DateTime now = UnbiasedTime.Instance.Now();
        TimeSpan passedSpan = now.Subtract(lastReceivedDailyRewardDate);
        int EXPECTED_MIN_SECONDS = 60 * 60 * 24;
        int EXPECTED_MAX_SECONDS = EXPECTED_MIN_SECONDS * 2;
        // A claim 24 to 48 hours after the previous one continues the streak, so a stored 3
        // becomes 4. Under 24 hours or over 48 hours falls through to the reset.
        if (passedSpan.TotalSeconds >= EXPECTED_MIN_SECONDS && passedSpan.TotalSeconds <= EXPECTED_MAX_SECONDS)
        {
            // Keep increasing
            result += 1;
        }
        else
        {
            // The streak restarts at 2, which GetDailyRewardValue maps to the first entry of
            // daysInARowRewards.
            result = 2;
        }
        return result;
    }

    public int GetDailyRewardValue(int daysInARow)
    {
        // Day 2 maps to index 0, and streaks below 2 give 0. Past the array, multiples of 6 give
        // -1 and the rest give defaultReward. With 5 entries, day 12 gives -1 and day 13 gives 100
        // by default.
        int index = daysInARow - 2;
        int result = defaultReward;
        if (index < 0)
        {
            result = 0;
        }
        else if (index >= 0 && index < daysInARowRewards.Length)
        {
            result = daysInARowRewards[index];
        }
        else if (daysInARow % 6 == 0)
        {
            result = -1;
        }
        return result;
    }

    private DateTime LastReceivedDailyRewardDate()
    {
        if (PlayerPrefs.HasKey(Constants.PrefKeyLastReceivedDailyRewardDate))
        {
            // The date is parsed with the same invariant culture used when it was written, so the
            // text round-trips on any device locale.
            return Convert.ToDateTime(PlayerPrefs.GetString(Constants.PrefKeyLastReceivedDailyRewardDate), CultureInfo.InvariantCulture);
        }
        DateTime now = UnbiasedTime.Instance.Now();
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Convert.ToString(now, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        return now;
    }
}
