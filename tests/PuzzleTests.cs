using Xunit;
using D = Character.Direction;

// Sokoban rules of PlayingPuzzle and PuzzleController. x is the column, y the line; key(): UP x+1, DOWN x-1,
// RIGHT y+1, LEFT y-1; setPuzzle's solution letters: r x+1, l x-1, d y+1, u y-1.
public class PuzzleTests
{
    static PuzzleController Play(string level, string solution = "")
    {
        var c = new PuzzleController();
        c.setPuzzle(new PlayingPuzzle(level), solution);
        return c;
    }

    static Vec2I Player(PuzzleController c) => c.getPuzzle().getPlayerPosition();
    static Vec2I Box(PuzzleController c, int i = 0) => c.getPuzzle().getBoxPositions()[i];

    [Fact]
    public void KeysMoveThePlayerAlongTheirAxesAndCountMoves()
    {
        var c = Play("#####\n#   #\n# @ #\n#   #\n#####");
        c.key(D.UP);
        Assert.Equal(new Vec2I(3, 2), Player(c));
        c.key(D.LEFT);
        Assert.Equal(new Vec2I(3, 1), Player(c));
        c.key(D.DOWN);
        Assert.Equal(new Vec2I(2, 1), Player(c));
        c.key(D.RIGHT);
        Assert.Equal(new Vec2I(2, 2), Player(c));
        Assert.Equal(4, c.getMovesLength());
    }

    [Fact]
    public void SteppingBackOntoThePreviousStateCancelsTheMove()
    {
        var c = Play("#@ $ #");
        c.key(D.UP);
        c.key(D.DOWN);
        Assert.Equal(0, c.getMovesLength());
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

    [Fact]
    public void PushMovesTheBoxAhead()
    {
        var c = Play("#@$  #");
        c.key(D.UP);
        Assert.True(c.isAnyBoxesMoved());
        Assert.Equal(new Vec2I(2, 0), Player(c));
        Assert.Equal(new Vec2I(3, 0), Box(c));
        c.key(D.DOWN);
        Assert.False(c.isAnyBoxesMoved());
        Assert.Equal(new Vec2I(3, 0), Box(c));
    }

    [Theory]
    [InlineData("#@$#")]   // wall behind the box
    [InlineData("#@$$ #")] // another box behind it
    [InlineData("#@$")]    // map edge behind it
    public void BlockedPushMovesNothing(string level)
    {
        var c = Play(level);
        c.key(D.UP);
        Assert.Equal(new Vec2I(1, 0), Player(c));
        Assert.Equal(new Vec2I(2, 0), Box(c));
        Assert.Equal(0, c.getMovesLength());
    }

    [Fact]
    public void UndoRestoresThePreviousStateOneMoveAtATime()
    {
        var c = Play("# @$  #\n#     #");
        c.key(D.UP);
        c.key(D.RIGHT);
        c.undo();
        Assert.Equal(new Vec2I(3, 0), Player(c));
        Assert.Equal(1, c.getMovesLength());
        c.undo();
        Assert.Equal(new Vec2I(2, 0), Player(c));
        Assert.Equal(new Vec2I(3, 0), Box(c));
        c.undo();
        Assert.Equal(new Vec2I(2, 0), Player(c));
        Assert.Equal(0, c.getMovesLength());
    }

    [Fact]
    public void ResetReturnsToTheStart()
    {
        var c = Play("# @$  #\n#     #");
        c.key(D.UP);
        c.key(D.UP);
        c.key(D.RIGHT);
        c.reset();
        Assert.Equal(new Vec2I(2, 0), Player(c));
        Assert.Equal(new Vec2I(3, 0), Box(c));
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

    [Fact]
    public void SolutionIndexFollowsTheSolutionPathAndIsMinusOneOffIt()
    {
        var c = Play("#####\n#@  #\n# $ #\n# . #\n#####", "rd");
        Assert.Equal(0, c.getSolutionIndexOfCurrentState());
        c.key(D.UP);
        Assert.Equal(1, c.getSolutionIndexOfCurrentState());
        c.key(D.RIGHT);
        Assert.Equal(2, c.getSolutionIndexOfCurrentState());
        Assert.True(c.getPuzzle().isWon());
        c.undo();
        c.key(D.UP);
        Assert.Equal(-1, c.getSolutionIndexOfCurrentState());
        c.undo();
        Assert.Equal(1, c.getSolutionIndexOfCurrentState());
    }
}
