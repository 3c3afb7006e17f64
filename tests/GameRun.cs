using System.IO;
using UnityEngine;

// Starts the game through the host's scenes with fresh saved data, as a new player.
static class GameRun
{
    public static string DataPath;

    public static void Start()
    {
        Engine.Reset();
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

    // The arrow key that makes a move of the stored solution (d = next line, r = next column).
    public static string KeyFor(char move)
    {
        return "key " + (move == 'r' ? "DownArrow" : move == 'l' ? "UpArrow" : move == 'd' ? "RightArrow" : "LeftArrow");
    }
}
