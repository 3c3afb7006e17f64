using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLevelOpensAndItsSolutionWinsIt()
    {
        GameRun.Start();
        string screen = GameRun.Do("show");
        Assert.Contains("panels: SokobanChallengePanel", screen);
        Assert.Contains("ChallengeIdText: # 1", screen);
        Assert.Contains("NumMovesText: 0", screen);
        Assert.Contains("BestNumMovesText: ...", screen);
        Assert.Contains("@", screen);
        Assert.DoesNotContain("coins:", screen);

        var level = GameManager.Instance.playedLevelsCollection.levels[0];
        foreach (char move in level.Solution)
        {
            GameRun.Do(GameRun.KeyFor(move));
        }
        screen = GameRun.Do("wait 1", "show");
        Assert.Contains("WonText:", screen);

        var saved = MiscUtil.LoadXMLFromPath<SokobanLevels>(Path.Combine(GameRun.DataPath, "played_levels.xml"));
        Assert.Equal(2, saved.levels.Length);
        Assert.Equal(level.Solution.Length, saved.levels[0].Best);
    }
}
