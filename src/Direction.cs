/*
 * Fixed set of grid directions on a y-down grid, where N is (0,-1) and S is (0,1), plus O for no
 * movement. The constructor is private, so the only instances are the five static fields. Each one
 * caches its Vec2I and Vec2D forms, so conversions return the same object on every call. Rotation
 * and reversal match directions by component values and map O to itself.
 */
using System.Collections.Generic;

public class Direction {
    public readonly static Direction N = new Direction(0, -1);
    public readonly static Direction E = new Direction(1, 0);
    public readonly static Direction S = new Direction(0, 1);
    public readonly static Direction W = new Direction(-1, 0);
    public readonly static Direction O = new Direction(0, 0);

    /// <summary>
    /// The arrays fix the order callers iterate in; the _WITH_O variants append the zero direction
    /// last.
    /// </summary>
    public readonly static Direction[] CARDINALS = new Direction[] { N, E, S, W };
    public readonly static Direction[] CARDINALS_WITH_O = new Direction[] { N, E, S, W, O };
    public readonly static Direction[] LEFT_RIGHT = new Direction[] { W, E };
    public readonly static Direction[] LEFT_RIGHT_WITH_O = new Direction[] { W, E, O };
    public readonly static Direction[] UP_DOWN = new Direction[] { N, S };
    public readonly static Direction[] UP_DOWN_WITH_O = new Direction[] { N, S, O };

    public readonly int x;
    public readonly int y;
    private readonly Vec2I coords;
    private readonly Vec2D vec2D;

    private Direction(int x, int y) {
        this.x = x;
        this.y = y;
        this.coords = new Vec2I(x,y);
        this.vec2D = new Vec2D(x, y);
    }

    public static IEnumerable<Direction> Values {
        get {
            yield return N;
            yield return E;
            yield return S;
            yield return W;
            yield return O;
        }
    }

    public Vec2D toVec2D() {
        return vec2D;
    }

    public Vec2I toCoords() {
        return coords;
    }

    /// <summary>
    /// N, E, S, W cycle in that order; O has no rotation and returns itself.
    /// </summary>
    public Direction nextClockwise() {
        if (isDirection(N)) return E;
        if (isDirection(E)) return S;
        if (isDirection(S)) return W;
        if (isDirection(W)) return N;
        return O;
    }

    /// <summary>
    /// Derived from clockwise and then reversed: for N, clockwise gives E and its opposite is W.
    /// </summary>
    public Direction nextAnticlockwise() {
        return nextClockwise().opposite();
    }

    public Direction opposite() {
        if (isDirection(N)) return S;
        if (isDirection(E)) return W;
        if (isDirection(S)) return N;
        if (isDirection(W)) return E;
        return O;
    }

    private bool isDirection(Direction dir) {
        return (x == dir.x && y == dir.y);
    }
}
