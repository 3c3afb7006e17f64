// The host's entry: starts the game, then runs one command a line from standard input until its end.
public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            Commands.Execute(line);
        }
    }
}
