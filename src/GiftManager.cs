/*
 * Decides when the next free gift can be claimed and how large it is, keeping progress in
 * PlayerPrefs. A stored span index picks both the wait in minutes and the gift value. A stored
 * date marks the start of the current wait. RequestFreeGift announces the value through an
 * EventManager event while a gift is ready. ConsumeFreeGift then advances the index and restarts
 * the clock, so the request must come first for the announced value to match the gift being
 * claimed.
 */
using UnityEngine;
using System;
using System.Globalization;

public class GiftManager : MonoBehaviour {

    public int[] freeGiftSpans;
    public int[] freeGiftValues;
    public int minGiftValue = 50;
    public int maxGiftValue = 100;

    public bool IsFreeGiftAvailable() {
        DateTime lastFreeGiftDate = LastReceivedFreeGiftDate();
        DateTime now = UnbiasedTime.Instance.Now();
        double elapsedSeconds = now.Subtract(lastFreeGiftDate).TotalSeconds;
        // The wait is stored in minutes, so it is scaled to seconds. With no stored date yet,
        // LastReceivedFreeGiftDate has just stored now, so the first wait counts from that moment.
        if (elapsedSeconds >= 60 * MinutesRequiredForNextFreeGift()) {
            Debug.Log("New Free Gift Available!");
            return true;
        } else {
            Debug.Log("New Free Gift Not Available!");
            return false;
        }
    }

    public string FreeGiftTimeSpanLeft() {
        string ret = string.Empty;
        if (!IsFreeGiftAvailable()) {
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime lastFreeGiftDate = LastReceivedFreeGiftDate();
            DateTime availableDateTime = lastFreeGiftDate.AddMinutes(MinutesRequiredForNextFreeGift());
            TimeSpan span = availableDateTime.Subtract(now);
            
            if (span.TotalHours >= 1) {
                // Minutes truncates, so one minute is added to round up: 1 h 29 m 30 s left shows
                // "1h 30m". Below an hour nothing is added, so 45 seconds left shows "0m".
                span = span.Add(TimeSpan.FromMinutes(1));
                ret = string.Format("{0}h {1}m", (int)span.TotalHours, span.Minutes);
            } else {
                ret = string.Format("{0}m", span.Minutes);
            }
        }
        return ret;
    }

    public void RequestFreeGift() {
        if (IsFreeGiftAvailable()) {
            int lastSpanIndex = PlayerPrefs.GetInt(Constants.PrefKeyLastFreeGiftSpanIndex, 0);
            EventManager.TriggerEvent("RequestFreeGift", GetGiftValue(lastSpanIndex));
        }
    }

    public void ConsumeFreeGift() {
        if (IsFreeGiftAvailable()) {
            int lastSpanIndex = PlayerPrefs.GetInt(Constants.PrefKeyLastFreeGiftSpanIndex, 0);
            // increase spanIndex index for the next free-gift
            PlayerPrefs.SetInt(Constants.PrefKeyLastFreeGiftSpanIndex, lastSpanIndex + 1);
            // set the date to now for last free gift received
            DateTime now = UnbiasedTime.Instance.Now();
            // Written with the invariant culture to match the parse in LastReceivedFreeGiftDate,
            // so the date round-trips whatever the device locale.
            PlayerPrefs.SetString(Constants.PrefKeyLastReceivedFreeGiftDate, Convert.ToString(now, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    private int GetGiftValue(int spanIndex) {
        int ret = 0;
        if (spanIndex < freeGiftValues.Length) {
            ret = freeGiftValues[spanIndex];
        } else {
            // return random gift value greater than value gifts
            ret = UnityEngine.Random.Range(minGiftValue, maxGiftValue);
            // Integer Range excludes maxGiftValue, so the defaults give 50 to 99. Rounding to a
            // multiple of 5 maps 67 to 65 and 99 to 100, so results span 50 to 100.
            ret = Mathf.RoundToInt(ret / 5f) * 5;  // round to nearest 5
        }
        return ret;
    }

    private int MinutesRequiredForNextFreeGift() {
        int ret = -1;
        int lastSpanIndex = PlayerPrefs.GetInt(Constants.PrefKeyLastFreeGiftSpanIndex, 0);
        // Once the index runs past the configured spans, every later gift uses the fixed default
        // wait.
        if (lastSpanIndex < freeGiftSpans.Length) {
            ret = freeGiftSpans[lastSpanIndex];
        } else {
            ret = 360; // default 6 hours
        }
        return ret;
    }

    // utility function
    private DateTime LastReceivedFreeGiftDate() {
        if (PlayerPrefs.HasKey(Constants.PrefKeyLastReceivedFreeGiftDate)) {
            return Convert.ToDateTime(PlayerPrefs.GetString(Constants.PrefKeyLastReceivedFreeGiftDate), CultureInfo.InvariantCulture);
        } else {
            DateTime now = UnbiasedTime.Instance.Now();
            PlayerPrefs.SetString(Constants.PrefKeyLastReceivedFreeGiftDate, Convert.ToString(now, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            return now;
        }
    }
}
