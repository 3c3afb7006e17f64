/*
 * Starts a game run, renders it with the show command, and checks for the first challenge panel,
 * zero moves, a placeholder best count, an @ mark and no coins line.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLevelOpensWithNoMovesAndNoBestYet()
    {
        GameRun.Start();
        string screen = GameRun.Do("show");
        Assert.Contains("panels: SokobanChallengePanel", screen);
        Assert.Contains("ChallengeIdText: # 1", screen);
        Assert.Contains("NumMovesText: 0", screen);
        Assert.Contains("BestNumMovesText: ...", screen);
        Assert.Contains("@", screen);
        Assert.DoesNotContain("coins:", screen);
    }
}
