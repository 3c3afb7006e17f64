using System;
using System.Collections.Generic;
using Xunit;

// Rules of the grid classes the puzzle rests on (src/Direction.cs, Vec2I, Rect2I). y grows downwards: N is
// (0,-1), S (0,1).
public class GeometryTests
{
    static Vec2I I(int x, int y) => new Vec2I(x, y);
    static Vec2D V(double x, double y) => new Vec2D(x, y);

    [Fact]
    public void DirectionsTurnClockwiseNESWAndOIsFixed()
    {
        var order = new[] { Direction.N, Direction.E, Direction.S, Direction.W };
        for (int i = 0; i < 4; i++)
        {
            // Stepping the N, E, S, W array modulo 4 walks the compass. Adding 1 gives the
            // clockwise neighbour, 3 (one step back) the anticlockwise one, and 2 the opposite.
            // For W at i = 3, clockwise is order[0], which is N.
            Assert.Same(order[(i + 1) % 4], order[i].nextClockwise());
            Assert.Same(order[(i + 3) % 4], order[i].nextAnticlockwise());
            Assert.Same(order[(i + 2) % 4], order[i].opposite());
            // A direction's vector plus its opposite's must cancel, for example N (0,-1) plus S
            // (0,1).
            Assert.True(order[i].toCoords().add(order[i].opposite().toCoords()).isZero());
        }
        Assert.Equal(I(0, -1), Direction.N.toCoords());
        Assert.Equal(I(1, 0), Direction.E.toCoords());
        // O has no turn, so every turn returns O itself.
        Assert.Same(Direction.O, Direction.O.nextClockwise());
        Assert.Same(Direction.O, Direction.O.nextAnticlockwise());
        Assert.Same(Direction.O, Direction.O.opposite());
    }

    [Fact]
    public void Vec2IArithmeticReturnsNewPoints()
    {
        var a = I(2, 3);
        // Adding N moves one row up: (2,3) + (0,-1) = (2,2).
        Assert.Equal(I(2, 2), a.add(Direction.N));
        Assert.Equal(I(5, 4), a.add(I(3, 1)));
        Assert.Equal(I(-1, 2), a.subtract(I(3, 1)));
        Assert.Equal(I(-4, -6), a.multiply(-2));
        // Dot product: 2*3 + 3*1 = 9.
        Assert.Equal(9, a.dot(I(3, 1)));
        // a is unchanged after every call, so the arithmetic must return new values and never
        // modify the receiver.
        Assert.Equal(I(2, 3), a);
    }

    [Fact]
    public void Vec2IOrdersByXThenY()
    {
        var sorted = new List<Vec2I> { I(2, 0), I(1, 5), I(1, 3), I(-1, 9), I(1, 2) };
        // Sort uses CompareTo. The three points with x = 1 tie on x and fall back to y, giving 2,
        // 3, 5.
        sorted.Sort();
        Assert.Equal(new[] { I(-1, 9), I(1, 2), I(1, 3), I(1, 5), I(2, 0) }, sorted);
        Assert.Equal(0, I(3, 3).CompareTo(I(3, 3)));
    }

    [Fact]
    public void Vec2IAdjacencyIsTheFourOrthogonalNeighbours()
    {
        var p = I(5, 5);
        foreach (var d in Direction.CARDINALS)
            Assert.True(p.isAdjacent(p.add(d)));
        // A point is not its own neighbour. A diagonal cell (6,6) and a cell two steps away (7,5)
        // do not count either.
        Assert.False(p.isAdjacent(p));
        Assert.False(p.isAdjacent(I(6, 6)));
        Assert.False(p.isAdjacent(I(7, 5)));
    }

    [Fact]
    public void Vec2IDirectionToGivesXPriority()
    {
        var o = I(0, 0);
        // x wins even when |y| is larger: (2,-5) gives E. A zero offset falls through to N.
        Assert.Same(Direction.E, o.getDirectionTo(I(2, -5)));
        Assert.Same(Direction.W, o.getDirectionTo(I(-1, 9)));
        Assert.Same(Direction.S, o.getDirectionTo(I(0, 3)));
        Assert.Same(Direction.N, o.getDirectionTo(I(0, -3)));
        Assert.Same(Direction.N, o.getDirectionTo(o));
    }

    [Fact]
    public void Vec2IDistancesAndLength()
    {
        Assert.Equal(Math.Sqrt(2), I(0, 0).distanceTo(I(1, 1)));
        // distance goes through float, so the double check needs (double)(float)Math.Sqrt(2). The
        // next line proves the two methods differ at double precision.
        Assert.Equal((double)(float)Math.Sqrt(2), I(0, 0).distance(I(1, 1)));
        Assert.NotEqual(I(0, 0).distanceTo(I(1, 1)), I(0, 0).distance(I(1, 1)));
        // (4-1)^2 + (5-1)^2 = 9 + 16 = 25. The next line uses a 3-4-5 triangle, and (-3/5, 4/5) is
        // its unit vector.
        Assert.Equal(25, I(1, 1).squareDistanceTo(I(4, 5)));
        Assert.Equal(5, I(-3, 4).magnitude());
        Assert.Equal(V(-0.6, 0.8), I(-3, 4).unit());
    }

    [Fact]
    public void NearestCardinalDirectionPrefersTheLargerAxisThenX()
    {
        // The axis with the larger magnitude wins. A tie such as (2,2) or (-2,-2) goes to x,
        // giving E or W. (0,0) gives O.
        var cases = new (int x, int y, Direction d)[]
        {
            (3, 2, Direction.E), (-3, 2, Direction.W), (1, -2, Direction.N), (1, 2, Direction.S),
            (2, 2, Direction.E), (-2, -2, Direction.W), (0, 0, Direction.O), (0, -4, Direction.N),
        };
        foreach (var (x, y, d) in cases)
            Assert.Same(d, I(x, y).nearestCardinalDirection());
    }

    [Fact]
    public void Rect2IContainsIsHalfOpen()
    {
        // The arguments are x, y, width and height: right = 2 + 4 = 6 and bottom = 3 + 5 = 8.
        // Those edges are excluded, so (5,7) is inside and x = 6 or y = 8 is outside. The midpoint
        // is (2 + 4/2, 3 + 5/2) = (4, 5.5).
        var r = new Rect2I(2, 3, 4, 5);
        Assert.Equal(6, r.right());
        Assert.Equal(8, r.bottom());
        Assert.True(r.contains(I(2, 3)));
        Assert.True(r.contains(5, 7));
        Assert.False(r.contains(6, 3));
        Assert.False(r.contains(2, 8));
        Assert.False(r.contains(1, 4));
        Assert.Equal(I(6, 8), r.max());
        Assert.Equal(V(4, 5.5), r.midPoint());
    }

    [Fact]
    public void Rect2IFromExtremesExcludesOrIncludesTheMax()
    {
        // From (1,2) to (4,6) the exclusive form gives width 3 and height 4. The inclusive form
        // adds one to each, giving 4 and 5.
        Assert.Equal(new Rect2I(1, 2, 3, 4), Rect2I.fromExtremes(I(1, 2), I(4, 6)));
        Assert.Equal(new Rect2I(1, 2, 4, 5), Rect2I.fromExtremesInclusive(I(1, 2), I(4, 6)));
    }

    [Fact]
    public void Rect2IOverlapsOnlyWhenSharingArea()
    {
        var a = new Rect2I(0, 0, 4, 4);
        // (3,3,4,4) shares only the cell (3,3), which is still overlap. A rect starting at x = 4,
        // or ending at y = 0, only touches an edge and does not overlap.
        Assert.True(a.overlaps(new Rect2I(3, 3, 4, 4)));
        Assert.True(a.overlaps(new Rect2I(1, 1, 1, 1)));
        Assert.True(new Rect2I(1, 1, 1, 1).overlaps(a));
        Assert.False(a.overlaps(new Rect2I(4, 0, 2, 2)));
        Assert.False(a.overlaps(new Rect2I(0, -2, 4, 2)));
    }

    [Fact]
    public void Rect2ITransforms()
    {
        var r = new Rect2I(2, 2, 3, 3);
        // grow(1,2) widens each side: x 2-1 = 1, y 2-2 = 0, w 3+2 = 5, h 3+4 = 7.
        Assert.Equal(new Rect2I(1, 0, 5, 7), r.grow(1, 2));
        Assert.Equal(new Rect2I(0, 5, 3, 3), r.translate(-2, 3));
        Assert.Equal(new Rect2I(4, 4, 6, 6), r.scale(2));
        Assert.Equal(new Rect2D(1, 1, 1.5, 1.5), r.scale(0.5));
        // union spans x from -1 to max(5,0) = 5, so width 6, and y from min(2,3) = 2 to max(5,6) =
        // 6, so height 4.
        Assert.Equal(new Rect2I(-1, 2, 6, 4), r.union(new Rect2I(-1, 3, 1, 3)));
        Assert.Equal(new Rect2D(2, 2, 3, 3), r.toRect2D());
    }
}
