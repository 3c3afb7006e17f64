using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using D = Character.Direction;

// Maze mode (PacmanMapManager) in the host's game scene; the test is the caller that sets GameManager.isStarted
// and that steers the player (nothing in the game routes input to the maze).
public class MazeJobTests
{
    static PacmanMapManager NewMaze(out string maze)
    {
        GameRun.Start();
        string screen = GameRun.Do("click PacmanMapManager.NewMap", "wait 0.5", "show");
        maze = screen.Substring(screen.IndexOf("map PacManMap:"));
        return GameManager.Instance.GetComponent<PacmanMapManager>();
    }

    static Vector2 Cell(Component c, float size) =>
        new Vector2(Mathf.RoundToInt(c.transform.localPosition.x / size), Mathf.RoundToInt(c.transform.localPosition.z / size));

    [Fact]
    public void MazeIsBuiltThenADotIsEatenAnEnemyMovesAndKillsThePlayer()
    {
        var pac = NewMaze(out string maze);
        foreach (char c in "@E.oT") Assert.Contains(c, maze);

        var gm = GameManager.Instance;
        bool dead = false;
        EventManager.StartListening("PlayerDead", () => dead = true);
        gm.isStarted = true;
        var enemy = pac.enemies[0];
        var enemyStart = enemy.transform.localPosition;
        pac.OnSwipeOrKey(D.LEFT);   // from the start cell, left is always a path with dots
        string after = GameRun.Do("wait 1", "show");
        after = after.Substring(after.IndexOf("map PacManMap:"));
        Assert.True(gm.score > 0);
        Assert.True(after.Count(c => c == '.') < maze.Count(c => c == '.'));
        Assert.NotEqual(enemyStart, enemy.transform.localPosition);
        Assert.False(dead);

        enemy.transform.localPosition = pac.player.transform.localPosition;   // the enemy reaches the player
        GameRun.Do("wait 0.1");
        Assert.True(dead);
        Assert.True(pac.player.IsDead());
    }

    // Not started: the enemies stay home, so only what the test does happens.
    [Fact]
    public void PowerUpLetsThePlayerKillAnEnemyThatComesBackAndTeleportCrossesTheMaze()
    {
        var pac = NewMaze(out _);
        var player = pac.player;
        int o = pac.mapString.IndexOf('o');
        player.ShowUpAtCell(new Vector2(o / pac.cols, o % pac.cols), pac.cellSize);
        GameRun.Do("wait 0.6");
        Assert.True(player.isPoweredUp);

        var enemy = pac.enemies[1];
        enemy.transform.localPosition = player.transform.localPosition;
        GameRun.Do("wait 0.1");
        Assert.True(enemy.IsDead());
        Assert.False(player.IsDead());
        GameRun.Do($"wait {enemy.respawnDuration - 0.5f}");
        Assert.True(enemy.IsDead());
        GameRun.Do("wait 1");
        Assert.False(enemy.IsDead());
        Assert.Equal(enemy.startCell, Cell(enemy, pac.cellSize));

        int row = Enumerable.Range(0, pac.rows).First(r => pac.IsPath(r, 0));
        player.ShowUpAtCell(new Vector2(row, 1), pac.cellSize);
        GameRun.Do("wait 0.6");
        pac.OnSwipeOrKey(D.LEFT);
        GameRun.Do("wait 1");
        Assert.Equal(new Vector2(row, pac.cols - 2), Cell(player, pac.cellSize));
    }

    [Fact]
    public void EnemyChasesOrFleesButDoesNotTurnBack()
    {
        var enemy = NewMaze(out _).enemies[0];
        enemy.currentCell = new Vector2(5, 5);
        enemy.currentHeading = D.UP;
        var ways = new List<D> { D.UP, D.RIGHT };
        Assert.Equal(D.RIGHT, enemy.FindDirectionCloserToPlayer(new Vector2(5, 9), ref ways));
        Assert.Equal(D.UP, enemy.FindDirectionFurtherFromPlayer(new Vector2(5, 9), ref ways));
        ways = new List<D> { D.DOWN, D.LEFT };
        Assert.Equal(D.LEFT, enemy.FindDirectionCloserToPlayer(new Vector2(0, 5), ref ways));
    }
}
