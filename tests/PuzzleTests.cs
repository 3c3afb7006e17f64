using Xunit;
using D = Character.Direction;

// Sokoban rules of PlayingPuzzle and PuzzleController that the played levels do not reach: the map edge, a box
// behind a box, stepping back, several boxes. x is the column, y the line; key(): UP x+1, DOWN x-1, RIGHT y+1,
// LEFT y-1.
public class PuzzleTests
{
    static PuzzleController Play(string level)
    {
        var c = new PuzzleController();
        c.setPuzzle(new PlayingPuzzle(level), "");
        return c;
    }

    static Vec2I Player(PuzzleController c) => c.getPuzzle().getPlayerPosition();

    [Fact]
    public void SteppingBackOntoThePreviousStateCancelsTheMove()
    {
        var c = Play("#@ $ #");
        c.key(D.UP);
        c.key(D.DOWN);
        Assert.Equal(0, c.getMovesLength());

        // After a push the box stays where it went: stepping back is a move of its own, undone alone.
        c = Play("#@$  #");
        c.key(D.UP);
        c.key(D.DOWN);
        Assert.Equal(2, c.getMovesLength());
        c.undo();
        Assert.Equal(new Vec2I(2, 0), Player(c));
        Assert.Equal(new Vec2I(3, 0), c.getPuzzle().getBoxPositions()[0]);
    }

    [Fact]
    public void StatesWithTheSameHashAreNotEqual()
    {
        var a = new PuzzleState(new System.Collections.Generic.List<Vec2I> { new Vec2I(0, 0) }, new Vec2I(0, 37));
        var b = new PuzzleState(new System.Collections.Generic.List<Vec2I> { new Vec2I(0, 1) }, new Vec2I(0, 0));
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.NotEqual(a, b);
    }

    [Fact]
    public void WallsAndTheMapEdgeStopThePlayer()
    {
        var c = Play("#@ \n## ");
        c.key(D.DOWN);
        c.key(D.RIGHT);
        c.key(D.LEFT);
        Assert.Equal(new Vec2I(1, 0), Player(c));
        Assert.Equal(0, c.getMovesLength());
    }

    [Theory]
    [InlineData("#@$$ #")] // another box behind it
    [InlineData("#@$")]    // map edge behind it
    public void BlockedPushMovesNothing(string level)
    {
        var c = Play(level);
        c.key(D.UP);
        Assert.Equal(new Vec2I(1, 0), Player(c));
        Assert.Equal(new Vec2I(2, 0), c.getPuzzle().getBoxPositions()[0]);
        Assert.Equal(0, c.getMovesLength());
    }

    [Fact]
    public void WonOnlyWhenEveryBoxIsOnAGoal()
    {
        var c = Play("#@$.*#");
        Assert.False(c.getPuzzle().isWon());
        c.key(D.UP);
        Assert.True(c.getPuzzle().isWon());
        Assert.False(new PlayingPuzzle("#@ .#").isWon());
    }
}
