using System.IO;
using System.Linq;
using UnityEngine;

// Starts the game through the host's scenes with fresh saved data, as a new player. A run's data folder goes
// when the next run starts, the last one when the tests end.
static class GameRun
{
    public static string DataPath;

    static GameRun()
    {
        System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteData();
    }

    static void DeleteData()
    {
        if (DataPath != null && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    public static void Start()
    {
        Engine.Reset();
        DeleteData();
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = DataPath;
        Game.Start();
        Commands.Execute("wait 6");
    }

    public static string Do(params string[] lines)
    {
        string printed = "";
        foreach (string line in lines)
        {
            printed += Commands.Execute(line);
        }
        return printed;
    }

    // Plays the current level's stored solution with the arrow keys; returns what the game printed meanwhile.
    public static string Solve()
    {
        var gm = GameManager.Instance;
        return Do(gm.playedLevelsCollection.levels[gm.playingLevelIndex].Solution.Select(KeyFor).ToArray());
    }

    // The arrow key that makes a move of the stored solution (d = next line, r = next column).
    static string KeyFor(char move)
    {
        return "key " + (move == 'r' ? "DownArrow" : move == 'l' ? "UpArrow" : move == 'd' ? "RightArrow" : "LeftArrow");
    }
}
