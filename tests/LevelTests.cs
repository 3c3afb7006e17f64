/*
 * Checks the shipped level files and the played-levels file kept under persistentDataPath. Each
 * test gets a fresh temporary folder. The constructor resets the engine and points
 * persistentDataPath at that folder, so the played-levels file starts absent. Dispose restores the
 * old path and deletes the folder. Levels are compared by their text, the lines joined with
 * newlines, so the played file must hold exact copies of the shipped levels.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The shipped levels (src/Resources/ChallengeLevels) and the played-levels file in persistentDataPath.
public class LevelTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "levels-" + Guid.NewGuid().ToString("N"));
    readonly string oldPath = Application.persistentDataPath;

    public LevelTests()
    {
        Engine.Reset();
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
    }

    public void Dispose()
    {
        Application.persistentDataPath = oldPath;
        Directory.Delete(dir, true);
    }

    static string Text(SokobanLevels.Level l) => string.Join("\n", l.lines);
    static int Count(SokobanLevels.Level l, string chars) => Text(l).Count(chars.Contains);

    [Fact]
    public void EveryFileLoadsAndEachLevelsSizeMatchesItsLines()
    {
        var all = PuzzleLoader.GetAllLevelsCollection().levels;
        var files = new[] { "easy", "set01", "set02", "set03" }
            .Select(f => MiscUtil.LoadXMLFromResources<SokobanLevels>("ChallengeLevels/" + f).levels).ToList();
        Assert.All(files, f => Assert.NotEmpty(f));
        Assert.Equal(files.Sum(f => f.Length), all.Length); // no level shipped twice
        // Loading the whole collection is expected to record its size in PlayerPrefs.
        Assert.Equal(all.Length, PlayerPrefs.GetInt(Constants.PrefKeyNumTotalChallenges));
        Assert.All(all, l =>
        {
            Assert.Equal(l.lines.Max(s => s.Length), l.Width);
            Assert.Equal(l.lines.Length, l.Height);
            // In the level text, '@' or '+' marks the one player. Boxes ('$', '*') must equal
            // goals ('.', '*', '+'), since '*' is both a box and a goal.
            Assert.Equal(1, Count(l, "@+"));
            Assert.Equal(Count(l, "$*"), Count(l, ".*+"));
        });
    }

    [Fact]
    public void PlayedLevelsStartWithLevelOneAndGrowByTheNextKeepingBest()
    {
        var all = PuzzleLoader.GetAllLevelsCollection().levels;
        string file = Path.Combine(dir, "played_levels.xml");
        // The first read creates the file holding level one only. Best is set to 7 and saved back
        // to check that the next update keeps it.
        var played = PuzzleLoader.GetFinishedLevelsCollection();
        Assert.True(File.Exists(file));
        Assert.Equal(new[] { Text(all[0]) }, played.levels.Select(Text));
        played.levels[0].Best = 7;
        MiscUtil.SaveXMLToPath(file, played);

        PuzzleLoader.LoadNextSokobanLevel();
        played = PuzzleLoader.GetFinishedLevelsCollection();
        Assert.Equal(new[] { Text(all[0]), Text(all[1]) }, played.levels.Select(Text));
        Assert.Equal(7, played.levels[0].Best);
        // -1 marks a level that has no best score yet.
        Assert.Equal(-1, played.levels[1].Best);
    }

    [Fact]
    public void AfterTheLastLevelNothingMoreIsAdded()
    {
        var all = PuzzleLoader.GetAllLevelsCollection().levels;
        // Calling the method as many times as there are levels is one more call than needed, since
        // level one is already present. The played list must still equal the shipped list, with no
        // repeats and nothing beyond it.
        for (int i = 0; i < all.Length; i++)
            PuzzleLoader.LoadNextSokobanLevel();
        Assert.Equal(all.Select(Text), PuzzleLoader.GetFinishedLevelsCollection().levels.Select(Text));
    }
}
