// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): blank placeholder ads, always ready, shown at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show() => Debug.Log("Advertisement: showed an ad (blank placeholder)");

        /// <summary>
        /// Reports Finished at once; Unity Ads calls back only after the ad closes.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: showed ad \"" + placementId + "\" (blank placeholder), result Finished");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
