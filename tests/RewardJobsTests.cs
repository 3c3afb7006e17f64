/*
 * Tests the reward managers in two ways. The first tests open GameOver1 or GameOver2 with clicks,
 * follow the reward buttons, and check screens, coins and the saved PlayerPrefs.xml. The later
 * tests call DailyRewardManager, GiftManager, ChallengeManager and FreeHintManager directly. Every
 * timer reads a date string from PlayerPrefs, so writing a date some hours back puts a timer into
 * any state without waiting. The last test writes dates under one culture and reads them under
 * another.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// Daily reward, win prize, free gift, game over 1 and 2, and the timers they rest on.
public class RewardJobsTests
{
    /// <summary>
    /// All the managers tested here are components on this GameManager object.
    /// </summary>
    static GameManager Gm => GameManager.Instance;

    // A date as the managers store it, some hours before now (UnbiasedTime is the machine's clock).
    static string Ago(double hours) => Convert.ToString(DateTime.Now.AddHours(-hours), CultureInfo.InvariantCulture);

    /// <summary>
    /// Reading the file on disk proves that a value was saved, not only held in memory.
    /// </summary>
    static string SavedPrefs => File.ReadAllText(Path.Combine(GameRun.DataPath, "PlayerPrefs.xml"));

    // The character that the unlock panel shows: saved as unlocked.
    static void AssertUnlockedShown(string screen)
    {
        Assert.Contains("panels: UnlockCharacterPanel", screen);
        // Takes the rest of the CharacterName line as shown and trims it, so it can be matched
        // against the prefab names.
        string name = Regex.Match(screen, "CharacterName: (.+)").Groups[1].Value.Trim();
        // The first prefab is left out. Single fails if no character or more than one character
        // carries the shown name.
        var player = Gm.playerPrefabs.Skip(1).Select(p => p.GetComponent<Player>()).Single(p => p.playerName == name);
        // An unlocked character is stored as 1 under its player id, and the default 0 means
        // locked.
        Assert.Equal(1, PlayerPrefs.GetInt(player.playerId, 0));
    }

    [Fact]
    public void DailyRewardRowsThenCollectAddsSavedCoinsAndWaitsADay()
    {
        GameRun.Start();
        // Twenty-five hours back is more than a day, so the daily reward is available.
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(25));
        Assert.Contains("DailyRewardButton", GameRun.Do("click GameManager.GameOver2", "wait 2", "show"));

        string screen = GameRun.Do("click OnButtonDailyReward", "show");
        Assert.Contains("panels: DailyRewardPanel", screen);
        // With no saved streak, the rows start at day 2 worth 20, then day 3 worth 30.
        Assert.Contains("DaysInARowText: 2 Days in a Row\n  RewardValueText: 20\n  DaysInARowText: 3 Days in a Row\n  RewardValueText: 30", screen);
        Assert.Contains("buttons: CloseButton, CollectButton", screen);

        screen = GameRun.Do("click OnButtonCollectDailyReward", "wait 4", "show");
        Assert.Contains("buttons: ContinueButton", screen);
        // Collecting day 2 adds its 20 coins to the 0 a new player has.
        Assert.Contains("coins: 20", screen);
        Assert.Contains("<pref name=\"NumCoins\" type=\"int\">20</pref>", SavedPrefs);
        Assert.Equal(2, PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow));

        Assert.Contains("panels: SokobanChallengePanel\n", GameRun.Do("click OnButtonContinue", "show"));
        screen = GameRun.Do("click GameManager.GameOver2", "wait 2", "show");
        Assert.Contains("panels: GameOver2Panel", screen);
        Assert.DoesNotContain("DailyRewardButton", screen);
        // Collecting restarts the day-long wait. A few seconds later it shows 23 hours and
        // fifty-odd minutes, which the "23h:5" prefix matches.
        Assert.Contains("DailyRewardTimeLeftText: Next Daily Reward in 23h:5", screen);
    }

    [Fact]
    public void DailyHiddenRewardUnlocksARandomCharacter()
    {
        GameRun.Start();
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(25));
        // A saved streak of 6 with the last reward over a day ago reaches the hidden reward,
        // valued -1 and shown as ????.
        PlayerPrefs.SetInt(Constants.PrefKeyLastDailyRewardDaysInARow, 6);
        string screen = GameRun.Do("click GameManager.GameOver2", "wait 2", "click OnButtonDailyReward", "show");
        Assert.Contains("DaysInARowText: 6 Days in a Row\n  RewardValueText: ????", screen);

        screen = GameRun.Do("click OnButtonCollectDailyReward", "wait 1", "show");
        AssertUnlockedShown(screen);
        // The hidden reward unlocks a character instead of paying coins, and the streak is saved
        // as 7.
        Assert.Equal(0, Gm.numCoins);
        Assert.Equal(7, PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow));
    }

    [Fact]
    public void WinPrizeShowsCostOpensDeductsAndUnlocksACharacter()
    {
        GameRun.Start();
        // With 150 coins the prize, which costs 100, can be opened.
        Gm.numCoins = 150;
        Assert.Contains("WinPrizeButton", GameRun.Do("click GameManager.GameOver2", "wait 2", "show"));

        string screen = GameRun.Do("click OnButtonWinPrize", "show");
        Assert.Contains("panels: WinPrizePanel", screen);
        Assert.Contains("NumCoinsToWinPrizeText: 100", screen);

        screen = GameRun.Do("click OnButtonOpenPrize", "show");
        Assert.DoesNotContain("OpenPrizeButton", screen);
        // 150 - 100 leaves 50 saved.
        Assert.Equal(50, PlayerPrefs.GetInt(Constants.PrefKeyNumCoins));

        // The opening takes a while: nine waits pass before the unlock panel shows.
        AssertUnlockedShown(GameRun.Do("wait 9", "show"));
    }

    [Fact]
    public void FreeGiftComesByHelicopterLandsAndOpensIntoCoins()
    {
        // Just after a win, while the helicopter that picks the player up still flies.
        GameRun.Start();
        GameRun.Solve();
        // A first run has its free gift ready, so the button is offered.
        Assert.Contains("FreeGiftButton", GameRun.Do("click GameManager.GameOver2", "wait 2", "show"));

        string screen = GameRun.Do("click OnButtonGift", "wait 2", "show");
        // "map FreeGiftMap:" is 16 characters long. The search for H starts after it, so only the
        // gift map is checked, not the game map.
        Assert.Contains("H", screen.Substring(screen.IndexOf("map FreeGiftMap:") + 16));

        screen = GameRun.Do("wait 3", "show");
        // Landing raises no exception text in the output.
        Assert.DoesNotContain("Exception", screen);
        Assert.Contains("panels: GameOver2Panel > FreeGiftPanel", screen);
        Assert.Contains("buttons: OpenGiftButton", screen);
        Assert.Contains("G", screen.Substring(screen.IndexOf("map FreeGiftMap:") + 16));

        screen = GameRun.Do("click OnButtonOpenGiftBox", "wait 5", "show");
        // The first free gift pays 50.
        Assert.Contains("NumCoinsRewardedText: 50", screen);
        // The next gift now waits just under half an hour. The timer test further down shows that
        // 0.52 hours back is enough.
        Assert.Contains("TimeLeftText: Next Free Gift in 29m", screen);
        Assert.Contains("coins: 50", screen);
        Assert.Contains("<pref name=\"NumCoins\" type=\"int\">50</pref>", SavedPrefs);

        screen = GameRun.Do("click OnButtonClose", "show");
        Assert.Contains("panels: GameOver2Panel\n", screen);
    }

    [Fact]
    public void GameOver1CountsDownUnlessCoinsOrAnAdStopIt()
    {
        GameRun.Start();
        // Five coins covers the 3-coin continue, so the use-coins button is offered.
        Gm.numCoins = 5;
        string screen = GameRun.Do("click GameManager.GameOver1", "wait 2", "show");
        Assert.Contains("panels: GameOver1Panel", screen);
        Assert.Contains("CountDownText: 8", screen);
        Assert.Contains("UseCoinsButtonText: Yes, Use 3 coins", screen);
        Assert.Contains("buttons: UseCoinsButton, WatchAdButton", screen);

        // Coins or an ad: the game goes on.
        screen = GameRun.Do("click OnButtonUseCoinsToContinue", "wait 9", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", screen);
        // 5 - 3 leaves 2 coins saved.
        Assert.Equal(2, PlayerPrefs.GetInt(Constants.PrefKeyNumCoins));

        screen = GameRun.Do("click GameManager.GameOver1", "wait 2", "click OnButtonWatchAdToContinue", "wait 9", "show");
        Assert.Contains("showed ad \"rewardedVideo\"", screen);
        Assert.Contains("panels: SokobanChallengePanel\n", screen);

        // With no button pressed, twelve waits let the countdown run out, and the game moves on to
        // GameOver2.
        screen = GameRun.Do("click GameManager.GameOver1", "wait 12", "show");
        Assert.Contains("panels: GameOver2Panel", screen);
    }

    [Fact]
    public void GameOver2ShowsScoresButtonsByAvailabilityShareLeaderboardReplay()
    {
        GameRun.Start();
        // Score and mazes are set directly, so GameOver2 shows and submits these values.
        Gm.score = 7;
        Gm.numMazesFinished = 2;
        string screen = GameRun.Do("click GameManager.GameOver2", "wait 2", "show");
        Assert.Contains("score 7 submitted", screen);
        Assert.Contains("ScoreText: Score: 7\n  BestScoreText: Best: 7\n  MazesText: Mazes: 2", screen);
        Assert.Contains("buttons: FreeGiftButton, OptionsButton, ShareButton (disabled), ReplayButton, LeaderboardButton", screen);
        // A new player has no saved best, so 7 becomes the best and is saved.
        Assert.Equal(7, PlayerPrefs.GetInt(Constants.PrefKeyBestScore));

        Assert.Contains("PlayGameServices: leaderboard", GameRun.Do("click OnButtonLeaderboard"));
        Assert.Contains("My best score: 7", GameRun.Do("click OnButtonShare"));
        Assert.Contains("panels: SokobanChallengePanel", GameRun.Do("click OnButtonReplay", "show"));

        // The gift taken and coins enough for the prize: prize and ad buttons, and the gift's time left.
        Gm.GetComponent<GiftManager>().ConsumeFreeGift();
        // Exactly 100 coins is enough for the prize button to appear.
        Gm.numCoins = 100;
        screen = GameRun.Do("click GameManager.GameOver2", "wait 2", "show");
        // After the gift is taken, its next wait reads 29 minutes, the same as after opening it.
        Assert.Contains("FreeGiftTimeLeftText: Next Free Gift in 29m", screen);
        Assert.Contains("buttons: WinPrizeButton, WatchAdButton, OptionsButton", screen);
    }

    [Fact]
    public void TheBestScoreSavedInAnEarlierRunShowsOnGameOver2()
    {
        GameRun.Start();
        // Save writes the pref to disk before the restart, so the next run can read it.
        PlayerPrefs.SetInt(Constants.PrefKeyBestScore, 5000);
        PlayerPrefs.Save();
        Game.Start();   // the next run
        GameRun.Do("wait 6");
        Gm.score = 7;
        // A score of 7 is below the saved 5000, so the best stays 5000.
        Assert.Contains("BestScoreText: Best: 5000", GameRun.Do("click GameManager.GameOver2", "wait 2", "show"));
    }

    [Fact]
    public void HintAndChallengeTimersShowTheirTimeLeftThenFree()
    {
        GameRun.Start();
        PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, 0);
        // With zero hints, the status counts down a wait of just under five minutes.
        Assert.Contains("HintStatusText: 4m:5", GameRun.Do("wait 1.5", "show"));
        // 0.1 hours is six minutes back, past that wait, so free hints are offered.
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Ago(0.1));
        Assert.Contains("HintStatusText: +10 FREE", GameRun.Do("wait 1.5", "show"));

        // The tutorial screen shows the challenge timer, with a wait of just under five minutes on
        // a new run.
        Assert.Contains("StatusText: 4m 5", GameRun.Do("click UIManager.ShowTutorial", "wait 1.5", "show"));
        // Six minutes back also clears the challenge wait, and the status turns to NEW.
        PlayerPrefs.SetString(Constants.PrefKeyLastFinishedChallengeDate, Ago(0.1));
        Assert.Contains("StatusText: NEW", GameRun.Do("wait 1.5", "show"));
    }

    [Fact]
    public void DailyRewardValuesDaysInARowAndWait()
    {
        GameRun.Start();
        var daily = Gm.GetComponent<DailyRewardManager>();
        // Day 1 pays 0, and days 6 and 12 give -1, the hidden reward. Days 7 and 11 both pay 100.
        Assert.Equal(new[] { 0, 20, 30, 50, -1, 100, 100, -1 }, new[] { 1, 2, 3, 5, 6, 7, 11, 12 }.Select(daily.GetDailyRewardValue));

        PlayerPrefs.SetInt(Constants.PrefKeyLastDailyRewardDaysInARow, 3);
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(25));
        // A saved streak of 3, last collected 25 hours ago, is available and counts as day 4.
        Assert.True(daily.IsDailyRewardAvailable());
        Assert.Equal(4, daily.CurrentDaysInARow());
        // At 49 hours back a day has been missed, and the current streak reads 2 instead of 4.
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(49));
        Assert.Equal(2, daily.CurrentDaysInARow());

        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(1));
        Assert.False(daily.IsDailyRewardAvailable());
        // One hour after collecting, 24h - 1h less a few seconds shows as 22h:59m.
        Assert.Equal("22h:59m", daily.DailyRewardTimeSpanLeft());
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(23));
        // At 23 hours back, only minutes remain, and the hours part is left out.
        Assert.Equal("59m", daily.DailyRewardTimeSpanLeft());

        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedDailyRewardDate, Ago(30));
        // Thirty hours back is still within the second day, so consuming saves 3 + 1 = 4.
        // Consuming also makes the reward unavailable.
        daily.ConsumeDailyReward();
        Assert.Equal(4, PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow));
        Assert.False(daily.IsDailyRewardAvailable());
    }

    [Fact]
    public void FreeGiftValuesAndSpans()
    {
        GameRun.Start();
        var gifts = Gm.GetComponent<GiftManager>();
        int value = 0;
        UnityAction<int> got = v => value = v;
        // RequestFreeGift posts its coin value through EventManager, and this listener records it.
        EventManager.StartListening("RequestFreeGift", got);

        gifts.RequestFreeGift();
        Assert.Equal(50, value);
        // Consuming moves the gift to span index 1, with a wait of just under half an hour.
        gifts.ConsumeFreeGift();
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.PrefKeyLastFreeGiftSpanIndex));
        value = 0;
        // While the wait runs, a request posts nothing, and the value stays at its reset 0.
        gifts.RequestFreeGift();
        Assert.Equal(0, value);
        Assert.Equal("29m", gifts.FreeGiftTimeSpanLeft());

        // 0.52 hours is 31.2 minutes back, past the wait, and this second gift pays 60.
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedFreeGiftDate, Ago(0.52));
        gifts.RequestFreeGift();
        Assert.Equal(60, value);

        // At span index 4, three hours back is not enough. 6.01 hours back is.
        PlayerPrefs.SetInt(Constants.PrefKeyLastFreeGiftSpanIndex, 4);
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedFreeGiftDate, Ago(3));
        Assert.False(gifts.IsFreeGiftAvailable());
        Assert.Equal("3h 0m", gifts.FreeGiftTimeSpanLeft());   // 2h 59m and seconds
        PlayerPrefs.SetString(Constants.PrefKeyLastReceivedFreeGiftDate, Ago(6.01));
        gifts.RequestFreeGift();
        // This gift is random: a multiple of 5 from 50 to 100.
        Assert.True(value % 5 == 0 && value >= 50 && value <= 100, "gift " + value);
        // Removes the lambda so that later requests in the same run do not write into this test's
        // local.
        EventManager.StopListening("RequestFreeGift", got);
    }

    [Fact]
    public void ChallengeAndFreeHintSpansAndRewards()
    {
        GameRun.Start();
        var challenges = Gm.GetComponent<ChallengeManager>();
        // A new run starts with one challenge counted as finished, and its timer already running.
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.PrefKeyNumFinishedChallenges));
        Assert.False(challenges.IsChallengeAvailable());
        Assert.StartsWith("4m 5", challenges.ChallengeTimeSpanLeft());
        // CheatTimer clears the wait at once: the challenge becomes available, with 0m left.
        challenges.CheatTimer();
        Assert.True(challenges.IsChallengeAvailable());
        Assert.Equal("0m", challenges.ChallengeTimeSpanLeft());

        // Consuming counts a second finished challenge, adds a second finished level, and starts a
        // wait of just under fifteen minutes.
        challenges.ConsumeChallenge();
        Assert.Equal(2, PlayerPrefs.GetInt(Constants.PrefKeyNumFinishedChallenges));
        Assert.Equal(2, PuzzleLoader.GetFinishedLevelsCollection().levels.Length);
        Assert.StartsWith("14m 5", challenges.ChallengeTimeSpanLeft());
        PlayerPrefs.SetInt(Constants.PrefKeyNumFinishedChallenges, 5);
        PlayerPrefs.SetString(Constants.PrefKeyLastFinishedChallengeDate, Ago(1));
        // With five finished, one hour after the last finish shows 11h 0m. This is the same
        // rounding that shows the gift wait as 3h 0m.
        Assert.Equal("11h 0m", challenges.ChallengeTimeSpanLeft());

        // Indices 0, 1 and 3 pay fixed amounts. Index 4 pays a random multiple of 5 from 20 to 50.
        Assert.Equal(new[] { 20, 25, 40 }, new[] { 0, 1, 3 }.Select(challenges.GetChallengeRewardValue));
        int extra = challenges.GetChallengeRewardValue(4);
        Assert.True(extra % 5 == 0 && extra >= 20 && extra <= 50, "reward " + extra);

        var hints = Gm.GetComponent<FreeHintManager>();
        hints.RequestNewFreeHints();
        // A new batch of free hints starts a wait of just under ten minutes.
        Assert.StartsWith("9m:5", hints.FreeHintTimeSpanLeft());
        // At span index 4, 14.4 minutes back is too early and 15.6 minutes back is enough, so the
        // wait falls between those two.
        PlayerPrefs.SetInt(Constants.PrefKeyLastHintSpanIndex, 4);
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Ago(0.24));
        Assert.False(hints.IsFreeHintAvailable());
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Ago(0.26));
        Assert.True(hints.IsFreeHintAvailable());

        // Dates saved under one language, read under another.
        var culture = CultureInfo.CurrentCulture;
        // The finally block restores the culture even when an assert fails, so later tests do not
        // run under de-DE.
        try
        {
            // Dates are written while the current culture is de-DE. The daily reward is only read,
            // and its date is not rewritten.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            challenges.ConsumeChallenge();
            hints.RequestNewFreeHints();
            Gm.GetComponent<GiftManager>().ConsumeFreeGift();
            Gm.GetComponent<DailyRewardManager>().DailyRewardTimeSpanLeft();
            // Read back under en-US, each date written under de-DE still counts as recent, so
            // nothing turns available.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.False(challenges.IsChallengeAvailable());
            Assert.False(hints.IsFreeHintAvailable());
            Assert.False(Gm.GetComponent<GiftManager>().IsFreeGiftAvailable());
            Assert.False(Gm.GetComponent<DailyRewardManager>().IsDailyRewardAvailable());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
