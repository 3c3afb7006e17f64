/*
 * Plays the game end to end through GameRun. Each test begins with GameRun.Start, sends scripted
 * commands such as key presses, swipes, clicks on named handlers and waits, then checks the text
 * that a "show" command returns. Some tests also check PlayerPrefs and the saved
 * played_levels.xml. Level 1 is a single column: the box sits two rows below the player's start,
 * and the goal sits two rows below the box, so most map checks can be traced on that layout. Tests
 * that need a later level add levels with S and restart the game.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Move and push, undo and reset, win, continue, rate panel, hints, challenges list and keyboard shortcuts played
// through the host's scenes.
public class PuzzleJobsTests
{
    /// <summary>
    /// The trailing newline means a matched map must end at a line break, so a longer row printed
    /// by "show" cannot match by prefix.
    /// </summary>
    static string Map(params string[] rows) => string.Join("\n", rows) + "\n";

    /// <summary>
    /// Puts the five inner rows between two full wall rows, giving the seven-line, five-column map
    /// that "show" prints for level 1.
    /// </summary>
    static string Level1(string r1, string r2, string r3, string r4, string r5) => Map("#####", r1, r2, r3, r4, r5, "#####");

    // A new player who has pressed S (adds the next level) n times, back in the game: it opens the last played level.
    static void StartWithLevelsAdded(int n)
    {
        GameRun.Start();
        for (int i = 0; i < n; i++) GameRun.Do("key S");
        // Game.Start runs again on the data the S presses left behind, so the played-levels file
        // decides which level opens.
        Game.Start();
        GameRun.Do("wait 6");
    }

    /// <summary>
    /// Loads the file again on every call, so each assertion sees what is on disk at that moment.
    /// </summary>
    static SokobanLevels Saved() => MiscUtil.LoadXMLFromPath<SokobanLevels>(Path.Combine(GameRun.DataPath, "played_levels.xml"));

    [Fact]
    public void ArrowsAndSwipesMoveAndPushWhileWallsAndBlockedBoxesStop()
    {
        GameRun.Start();
        // The player starts right under the top wall row, so Up cannot move and the counter stays
        // 0.
        string s = GameRun.Do("key UpArrow", "show");
        Assert.Contains("NumMovesText: 0", s);
        Assert.Contains(Level1("# @ #", "#   #", "# $ #", "#   #", "# . #"), s);
        // Left, then three downs in column one pass beside the box, and Right steps in under it:
        // five moves, with the box untouched.
        s = GameRun.Do("swipe left", "swipe down", "swipe down", "swipe down", "key RightArrow", "show");
        Assert.Contains("NumMovesText: 5", s);
        Assert.Contains(Level1("#   #", "#   #", "# $ #", "# @ #", "# . #"), s);
        // The first two presses push the box from row 3 to row 1. The third would push it into the
        // wall row, so it is refused and 5 + 2 = 7.
        s = GameRun.Do("key UpArrow", "key UpArrow", "key UpArrow", "show");
        Assert.Contains("NumMovesText: 7", s);
        Assert.Contains(Level1("# $ #", "# @ #", "#   #", "#   #", "# . #"), s);
    }

    [Fact]
    public void UndoAndResetPutBoxesPlayerAndCounterBack()
    {
        GameRun.Start();
        // The second Down pushes the box from row 3 to row 4. Undo brings both the box and the
        // player back and leaves one move counted.
        string s = GameRun.Do("key DownArrow", "key DownArrow", "click OnButtonUndo", "show");
        Assert.Contains("NumMovesText: 1", s);
        Assert.Contains(Level1("#   #", "# @ #", "# $ #", "#   #", "# . #"), s);
        // Reset drops both the push and the swipe and goes back to the start map with 0 moves.
        s = GameRun.Do("key DownArrow", "swipe left", "click OnButtonReset", "show");
        Assert.Contains("NumMovesText: 0", s);
        Assert.Contains(Level1("# @ #", "#   #", "# $ #", "#   #", "# . #"), s);
    }

    [Fact]
    public void WinningBringsTheHelicopterAScreenshotTheGameOverButtonsAndTheScore()
    {
        GameRun.Start();
        // Solve's printed output is kept because the score submission message appears there, not
        // in "show".
        string printed = GameRun.Solve();
        string s = GameRun.Do("show");
        Assert.Contains("WonText: Solved!", s);
        // Right after the win only the hint tag is listed. The newline proves that no Continue or
        // Share button follows yet.
        Assert.Contains("buttons: HintStatusTag\n", s);
        Assert.Contains("score " + GameManager.Instance.score + " submitted", printed);
        Assert.True(GameManager.Instance.score > 0);

        // Four waits in, H stands where the player was, and the box shows as * on the goal. After
        // five more, the row is empty.
        Assert.Contains(Level1("#   #", "#   #", "#   #", "# H #", "# * #"), GameRun.Do("wait 4", "show"));
        s = GameRun.Do("wait 5", "show");
        Assert.Contains(Level1("#   #", "#   #", "#   #", "#   #", "# * #"), s);
        Assert.Contains("buttons: HintStatusTag, ContinueButton, WonShareButton\n", s);
        Assert.Contains("PolaroidImage: picture", s);
        // Assert.Single fails on zero or on several files, so exactly one share screenshot must be
        // written.
        Assert.Single(Directory.GetFiles(Path.Combine(GameRun.DataPath, "Screenshots"), "share_*.png"));
        // Winning leaves two entries in the played-levels file.
        Assert.Equal(2, Saved().levels.Length);
        Assert.Equal(3, Saved().levels[0].Best);   // level 1's solution: rrr
    }

    [Fact]
    public void ContinueShowsTheLoadingPanelThenTheNextLevelWithNoAdBeforeLevelFour()
    {
        GameRun.Start();
        GameRun.Solve();
        // Nine waits covers the 4 + 5 the win sequence needs before ContinueButton appears.
        string s = GameRun.Do("wait 9", "click OnButtonContinue", "show");
        Assert.Contains("panels: SokobanChallengePanel > LoadingPanel", s);
        // The outputs are joined so that the no-ad check below covers both the loading panel and
        // the level that follows it.
        s += GameRun.Do("wait 5", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 2", s);
        Assert.DoesNotContain("Advertisement", s);
    }

    [Fact]
    public void FromLevelSixTheRatePanelComesFirstLaterThenAnAdOrOkRatesAddsHintsAndOpensTheStorePage()
    {
        // Four S presses make level 5 the last played level, so the game reopens on it.
        StartWithLevelsAdded(4);
        Assert.Contains("ChallengeIdText: # 5", GameRun.Do("show"));
        GameRun.Solve();
        string s = GameRun.Do("wait 9", "click OnButtonContinue", "show");
        Assert.Contains("panels: SokobanChallengePanel > RatePanel", s);
        Assert.Contains("OkButtonText: OK! +10 Hints", s);
        Assert.Contains("panels: SokobanChallengePanel > LoadingPanel", GameRun.Do("click OnButtonLater", "show"));
        // Later writes nothing, so the read falls back to the -1 default.
        Assert.Equal(-1, PlayerPrefs.GetInt(Constants.PrefKeyIsRatedGame, -1));
        s = GameRun.Do("wait 5", "show");
        // When the rate panel is declined, an ad plays on the way to level 6.
        Assert.Contains("Advertisement: showed", s);
        Assert.Contains("ChallengeIdText: # 6", s);

        GameRun.Solve();
        Assert.Contains("RatePanel", GameRun.Do("wait 9", "click OnButtonContinue", "show"));
        s = GameRun.Do("click OnButtonOk", "show");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.pushyboxes", s);
        Assert.Contains("panels: SokobanChallengePanel > LoadingPanel", s);
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.PrefKeyIsRatedGame));
        // 60 is the starting 50 hints (one hint shows 49 further down) plus the 10 that the OK
        // button offers.
        Assert.Equal(60, PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints));
    }

    [Fact]
    public void HintArrowFollowsTheSolutionAndCountsDownThenFreeHintsOrTheShop()
    {
        StartWithLevelsAdded(1);   // level 2: rdldrr
        // Showing the first arrow costs one hint: 50 becomes 49.
        string s = GameRun.Do("click OnButtonHint", "wait 1", "show");
        Assert.Contains("hint arrow: down", s);
        Assert.Contains("HintStatusText: 49", s);
        // Each step along the arrow shows the next arrow and takes one more hint. After two steps
        // the saved count is 47.
        Assert.Contains("hint arrow: right", GameRun.Do("key DownArrow", "show"));
        Assert.Contains("hint arrow: up", GameRun.Do("key RightArrow", "show"));
        Assert.Equal(47, PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints));
        // A step off the solution removes the arrow and costs nothing, so the count stays 47.
        Assert.DoesNotContain("hint arrow", GameRun.Do("key LeftArrow", "show"));   // off the solution
        Assert.Equal(47, PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints));

        // With no hints left, the hint button opens the shop instead of an arrow.
        PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, 0);
        Assert.Contains("panels: SokobanChallengePanel > ShopPanel", GameRun.Do("click OnButtonHint", "show"));
        // Dates are stored as invariant-culture strings. Five minutes back is enough for the
        // free-hint timer to report free hints.
        PlayerPrefs.SetString(Constants.PrefKeyLastFreeHintDate, Convert.ToString(DateTime.Now.AddMinutes(-5), System.Globalization.CultureInfo.InvariantCulture));
        s = GameRun.Do("click ShopPanelController.OnButtonClose", "wait 1", "show");
        Assert.Contains("HintStatusText: +10 FREE", s);
        // Taking the free hints gives 10, and the new arrow spends one, so the status shows 9.
        s = GameRun.Do("click OnButtonHint", "wait 1", "show");
        Assert.Contains("hint arrow: down", s);
        Assert.Contains("NumMovesText: 0", s);   // off the solution: the level starts again
        Assert.Contains("HintStatusText: 9", s);
    }

    [Fact]
    public void PremiumPlayersHintsDoNotCountDown()
    {
        GameRun.Start();
        PlayerPrefs.SetInt(Constants.PrefKeyIsPremium, 1);
        string s = GameRun.Do("click OnButtonHint", "wait 1", "key DownArrow", "show");
        Assert.Contains("hint arrow: down", s);
        // HasKey is false, so no hint count was written at all, not even the start count.
        Assert.False(PlayerPrefs.HasKey(Constants.PrefKeyCurrentNumHints));
    }

    [Fact]
    public void ChallengesListShowsPlayedLevelsUnlocksForCoinsAndPlaysTheSelectedOne()
    {
        StartWithLevelsAdded(1);
        // With level 2 added, the list opens on level 2.
        Assert.Contains("IdText: # 2/12", GameRun.Do("click OnButtonChallengesList", "show"));
        string s = GameRun.Do("click OnItemChanged 0", "show");
        Assert.Contains("IdText: # 1/12", s);
        Assert.Contains("SelectButton", s);

        // 99 coins is one short: the unlock spends nothing and shows no NEW tag.
        GameManager.Instance.numCoins = 99;
        s = GameRun.Do("click ChallengeListItem#1.OnUnlockButton", "show");
        Assert.Equal(99, GameManager.Instance.numCoins);
        Assert.DoesNotContain("NewTag", s);
        // 100 coins is enough. The unlock leaves 0, both on screen and in the saved pref.
        GameManager.Instance.numCoins = 100;
        s = GameRun.Do("click ChallengeListItem#1.OnUnlockButton", "show");
        Assert.Contains("coins: 0", s);
        Assert.Contains("NewTag: NEW", s);
        // Once unlocked, the item shows its id without the "/12" part.
        Assert.Contains("IdText: # 1\n", s);
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.PrefKeyNumCoins));

        s = GameRun.Do("click ChallengeListItem#1.OnSelectButton", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 1", s);
    }

    [Fact]
    public void KeyboardShortcutsDoWhatGameManagerUpdateSays()
    {
        GameRun.Start();
        // After a left step, N leaves the move counter at 0.
        Assert.Contains("NumMovesText: 0", GameRun.Do("key LeftArrow", "key N", "show"));
        GameRun.Do("key S");
        Assert.Equal(2, Saved().levels.Length);
        // D opens the daily reward panel. Its days-in-a-row text must match the saved pref.
        string s = GameRun.Do("key D", "show");
        Assert.Contains("> DailyRewardPanel\n", s);
        Assert.Contains("Days In A Row: " + PlayerPrefs.GetInt(Constants.PrefKeyLastDailyRewardDaysInARow), s);
        Assert.Contains("> WinPrizePanel\n", GameRun.Do("key P", "show"));
        s = GameRun.Do("key U", "show");
        Assert.Contains("> UnlockCharacterPanel\n", s);
        Assert.Contains("CharacterName: Sun Flower", s);
        // K returns to the challenge panel on level 1.
        s = GameRun.Do("key K", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", s);
        Assert.Contains("ChallengeIdText: # 1", s);
        Assert.Contains("> UnlockCharacterPanel\n", GameRun.Do("key L", "show"));
    }
}
