using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2-7 and 20 played through the host's scenes, and the rules they rest on.
public class PuzzleJobsTests
{
    static string Map(params string[] rows) => string.Join("\n", rows) + "\n";

    static string Level1(string r1, string r2, string r3, string r4, string r5) => Map("#####", r1, r2, r3, r4, r5, "#####");

    static void Solve()
    {
        var gm = GameManager.Instance;
        foreach (char move in gm.playedLevelsCollection.levels[gm.playingLevelIndex].Solution) GameRun.Do(GameRun.KeyFor(move));
    }

    // A new player who has pressed S (adds the next level) n times, back in the game: it opens the last played level.
    static void StartWithLevelsAdded(int n)
    {
        GameRun.Start();
        for (int i = 0; i < n; i++) GameRun.Do("key S");
        Game.Start();
        GameRun.Do("wait 6");
    }

    static int SavedLevels() => MiscUtil.LoadXMLFromPath<SokobanLevels>(Path.Combine(GameRun.DataPath, "played_levels.xml")).levels.Length;

    [Fact]
    public void ArrowsAndSwipesMoveAndPushWhileWallsAndBlockedBoxesStop()
    {
        GameRun.Start();
        string s = GameRun.Do("key UpArrow", "show");
        Assert.Contains("NumMovesText: 0", s);
        Assert.Contains(Level1("# @ #", "#   #", "# $ #", "#   #", "# . #"), s);
        s = GameRun.Do("swipe left", "swipe down", "swipe down", "swipe down", "key RightArrow", "show");
        Assert.Contains("NumMovesText: 5", s);
        Assert.Contains(Level1("#   #", "#   #", "# $ #", "# @ #", "# . #"), s);
        s = GameRun.Do("key UpArrow", "key UpArrow", "key UpArrow", "show");
        Assert.Contains("NumMovesText: 7", s);
        Assert.Contains(Level1("# $ #", "# @ #", "#   #", "#   #", "# . #"), s);
    }

    [Fact]
    public void UndoAndResetPutBoxesPlayerAndCounterBack()
    {
        GameRun.Start();
        string s = GameRun.Do("key DownArrow", "key DownArrow", "click OnButtonUndo", "show");
        Assert.Contains("NumMovesText: 1", s);
        Assert.Contains(Level1("#   #", "# @ #", "# $ #", "#   #", "# . #"), s);
        s = GameRun.Do("key DownArrow", "swipe left", "click OnButtonReset", "show");
        Assert.Contains("NumMovesText: 0", s);
        Assert.Contains(Level1("# @ #", "#   #", "# $ #", "#   #", "# . #"), s);
    }

    [Fact]
    public void WinningBringsTheHelicopterAScreenshotTheGameOverButtonsAndTheScore()
    {
        GameRun.Start();
        string printed = "";
        foreach (char move in "rrr") printed += GameRun.Do(GameRun.KeyFor(move));
        string s = GameRun.Do("show");
        Assert.Contains("WonText: Solved!", s);
        Assert.Contains("buttons: HintStatusTag\n", s);
        Assert.Contains("score " + GameManager.Instance.score + " submitted", printed);
        Assert.True(GameManager.Instance.score > 0);

        Assert.Contains(Level1("#   #", "#   #", "#   #", "# H #", "# * #"), GameRun.Do("wait 4", "show"));
        s = GameRun.Do("wait 5", "show");
        Assert.Contains(Level1("#   #", "#   #", "#   #", "#   #", "# * #"), s);
        Assert.Contains("buttons: HintStatusTag, ContinueButton, WonShareButton\n", s);
        Assert.Contains("PolaroidImage: picture", s);
        Assert.Single(Directory.GetFiles(Path.Combine(GameRun.DataPath, "Screenshots"), "share_*.png"));
    }

    [Fact]
    public void ContinueShowsTheLoadingPanelThenTheNextLevelWithNoAdBeforeLevelFour()
    {
        GameRun.Start();
        Solve();
        string s = GameRun.Do("wait 9", "click OnButtonContinue", "show");
        Assert.Contains("panels: SokobanChallengePanel > LoadingPanel", s);
        s += GameRun.Do("wait 5", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 2", s);
        Assert.DoesNotContain("Advertisement", s);
    }

    [Fact]
    public void FromLevelSixTheRatePanelComesFirstAndAnAdAfterLoading()
    {
        StartWithLevelsAdded(4);
        Assert.Contains("ChallengeIdText: # 5", GameRun.Do("show"));
        Solve();
        Assert.Contains("panels: SokobanChallengePanel > RatePanel", GameRun.Do("wait 9", "click OnButtonContinue", "show"));
        string s = GameRun.Do("click OnButtonLater", "show");
        Assert.Contains("panels: SokobanChallengePanel > LoadingPanel", s);
        s = GameRun.Do("wait 5", "show");
        Assert.Contains("Advertisement: showed", s);
        Assert.Contains("ChallengeIdText: # 6", s);
    }

    [Fact]
    public void HintArrowFollowsTheSolutionAndCountsDownThenFreeHintsOrTheShop()
    {
        StartWithLevelsAdded(1);   // level 2: rdldrr
        string s = GameRun.Do("click OnButtonHint", "wait 1", "show");
        Assert.Contains("hint arrow: down", s);
        Assert.Contains("HintStatusText: 49", s);
        Assert.Contains("hint arrow: right", GameRun.Do("key DownArrow", "show"));
        Assert.Contains("hint arrow: up", GameRun.Do("key RightArrow", "show"));
        Assert.Equal(47, PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints));
        Assert.DoesNotContain("hint arrow", GameRun.Do("key LeftArrow", "show"));   // off the solution
        Assert.Equal(47, PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints));

        PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, 0);
        Assert.Contains("panels: SokobanChallengePanel > ShopPanel", GameRun.Do("click OnButtonHint", "show"));
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Convert.ToString(DateTime.Now.AddMinutes(-5)));
        s = GameRun.Do("click ShopPanelController.OnButtonClose", "wait 1", "show");
        Assert.Contains("HintStatusText: +10 FREE", s);
        s = GameRun.Do("click OnButtonHint", "wait 1", "show");
        Assert.Contains("hint arrow: down", s);
        Assert.Contains("NumMovesText: 0", s);   // off the solution: the level starts again
        Assert.Contains("HintStatusText: 9", s);
    }

    [Fact]
    public void FreeHintsWaitForTheirSpanWhichGrowsWithEachRequest()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hints-" + Guid.NewGuid().ToString("N"));
        var hints = new GameObject("GameManager").AddComponent<FreeHintManager>();
        hints.timeSpans = new[] { 5, 10 };
        void LastAgo(int minutes) => PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Convert.ToString(DateTime.Now.AddMinutes(-minutes).AddSeconds(-1)));

        Assert.False(hints.IsFreeHintAvailable());   // the first wait starts at the first ask
        Assert.Matches("^4m:5[89]s$", hints.FreeHintTimeSpanLeft());
        LastAgo(5);
        Assert.True(hints.IsFreeHintAvailable());
        Assert.Equal("0m", hints.FreeHintTimeSpanLeft());

        hints.RequestNewFreeHints();
        Assert.False(hints.IsFreeHintAvailable());
        LastAgo(9);
        Assert.False(hints.IsFreeHintAvailable());
        LastAgo(10);
        Assert.True(hints.IsFreeHintAvailable());

        hints.RequestNewFreeHints();   // past the spans: 15 minutes
        LastAgo(14);
        Assert.False(hints.IsFreeHintAvailable());
        LastAgo(15);
        Assert.True(hints.IsFreeHintAvailable());
    }

    [Fact]
    public void PremiumPlayersHintsDoNotCountDown()
    {
        GameRun.Start();
        PlayerPrefs.SetInt(Constants.PrefKeyIsPremium, 1);
        string s = GameRun.Do("click OnButtonHint", "wait 1", "key DownArrow", "show");
        Assert.Contains("hint arrow: down", s);
        Assert.False(PlayerPrefs.HasKey(Constants.PrefKeyCurrentNumHints));
    }

    [Fact]
    public void ChallengesListShowsPlayedLevelsUnlocksForCoinsAndPlaysTheSelectedOne()
    {
        StartWithLevelsAdded(1);
        Assert.Contains("IdText: # 2/12", GameRun.Do("click OnButtonChallengesList", "show"));
        string s = GameRun.Do("click OnItemChanged 0", "show");
        Assert.Contains("IdText: # 1/12", s);
        Assert.Contains("SelectButton", s);

        GameManager.Instance.numCoins = 99;
        s = GameRun.Do("click ChallengeListItem#1.OnUnlockButton", "show");
        Assert.Equal(99, GameManager.Instance.numCoins);
        Assert.DoesNotContain("NewTag", s);
        GameManager.Instance.numCoins = 100;
        s = GameRun.Do("click ChallengeListItem#1.OnUnlockButton", "show");
        Assert.Contains("coins: 0", s);
        Assert.Contains("NewTag: NEW", s);
        Assert.Contains("IdText: # 1\n", s);
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.PrefKeyNumCoins));

        s = GameRun.Do("click ChallengeListItem#1.OnSelectButton", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 1", s);
    }

    [Fact]
    public void WinningAnEarlierLevelLeadsToTheNextPlayedOneAndAddsNone()
    {
        StartWithLevelsAdded(1);
        GameRun.Do("click OnButtonChallengesList", "click OnItemChanged 0", "click ChallengeListItem#1.OnSelectButton");
        Solve();
        Assert.Equal(2, SavedLevels());
        Assert.Contains("ChallengeIdText: # 2", GameRun.Do("wait 9", "click OnButtonContinue", "wait 5", "show"));
    }

    [Fact]
    public void AfterTheLastLevelContinueReplaysIt()
    {
        StartWithLevelsAdded(11);
        Assert.Contains("ChallengeIdText: # 12", GameRun.Do("show"));
        Solve();
        Assert.Equal(12, SavedLevels());
        PlayerPrefs.SetInt(Constants.PrefKeyIsRatedGame, 1);
        Assert.Contains("ChallengeIdText: # 12", GameRun.Do("wait 9", "click OnButtonContinue", "wait 5", "show"));
    }

    [Fact]
    public void KeyboardShortcutsDoWhatGameManagerUpdateSays()
    {
        GameRun.Start();
        Assert.Contains("NumMovesText: 0", GameRun.Do("key LeftArrow", "key N", "show"));
        GameRun.Do("key S");
        Assert.Equal(2, SavedLevels());
        string s = GameRun.Do("key D", "show");
        Assert.Contains("> DailyRewardPanel\n", s);
        Assert.Contains("Days In A Row: " + PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow), s);
        Assert.Contains("> WinPrizePanel\n", GameRun.Do("key P", "show"));
        s = GameRun.Do("key U", "show");
        Assert.Contains("> UnlockCharacterPanel\n", s);
        Assert.Contains("CharacterName: Sun Flower", s);
        s = GameRun.Do("key K", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 1", s);
        Assert.Contains("> UnlockCharacterPanel\n", GameRun.Do("key L", "show"));
    }
}
