// Stand-in for the Prime31 Play Game Services plug-in (Prime31.PlayGameServices): sign-in and leaderboards are not
// rebuilt; sign-in prints, each board keeps its best score in memory (until Engine.Reset).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        static PlayGameServices() { Engine.OnReset += best.Clear; }

        public static void authenticate() => Debug.Log("PlayGameServices: signed in (placeholder player)");

        public static void submitScore(string leaderboardId, long score, string scoreTag = "")
        {
            if (!best.TryGetValue(leaderboardId, out long b) || score > b) best[leaderboardId] = score;
            Debug.Log($"PlayGameServices: score {score} submitted to \"{leaderboardId}\", best {best[leaderboardId]}");
        }

        public static void showLeaderboard(string leaderboardId)
        {
            string score = best.TryGetValue(leaderboardId, out long b) ? b.ToString() : "none";
            Debug.Log($"PlayGameServices: leaderboard \"{leaderboardId}\", best score {score}");
        }
    }
}
