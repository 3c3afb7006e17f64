/*
 * Integer grid point that never changes after construction: add, subtract and multiply always
 * return new instances. Length, unit vector, cardinal direction and distanceTo go through a Vec2D
 * conversion. Equality, hashing and ordering look only at x and y, so equal points act as the same
 * key in dictionaries and sorted collections.
 */
using UnityEngine;

[System.Serializable]
public class Vec2I : System.IComparable<Vec2I>
{
    public readonly int x;
    public readonly int y;

    public Vec2I(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool isZero()
    {
        return x == 0 && y == 0;
    }

    public Vec2I add(Direction d)
    {
        return add(d.x, d.y);
    }

    public Vec2I add(Vec2I xy)
    {
        return new Vec2I(x + xy.x, y + xy.y);
    }

    public Vec2I add(int dx, int dy)
    {
        return new Vec2I(x + dx, y + dy);
    }

    public Vec2I subtract(Vec2I other)
    {
        return new Vec2I(x - other.x, y - other.y);
    }

    public Vec2I multiply(int m)
    {
        return new Vec2I(m * x, m * y);
    }

    public double magnitude()
    {
        return toVec2D().magnitude();
    }

    public Vec2D unit()
    {
        return toVec2D().unit();
    }

    public Direction nearestCardinalDirection()
    {
        return toVec2D().nearestCardinalDirection();
    }

    public double squareDistanceTo(Vec2I other)
    {
        return toVec2D().squareDistanceTo(other.toVec2D());
    }

    public double distanceTo(Vec2I other)
    {
        return toVec2D().distanceTo(other.toVec2D());
    }

    /// <summary>
    /// Orders by x first, then by y: (1,5) sorts before (2,0) because their x values differ, and
    /// (1,2) sorts before (1,3).
    /// </summary>
    public int CompareTo(Vec2I other)
    {
        int result = x - other.x;
        if (result == 0)
        {
            result = y - other.y;
        }
        return result;
    }

    /// <summary>
    /// True only for the four orthogonal neighbours, so diagonal points and the same point give
    /// false.
    /// </summary>
    public bool isAdjacent(Vec2I other)
    {
        int dx = Mathf.Abs(x - other.x);
        int dy = Mathf.Abs(y - other.y);
        return (dx == 1 && dy == 0) || (dx == 0 && dy == 1);
    }

    /// <summary>
    /// The x axis takes priority over y, so from (0,0) to (2,-5) the result is E, not N. A larger y
    /// maps to S, and an identical point falls through to N.
    /// </summary>
    public Direction getDirectionTo(Vec2I other)
    {
        int dx = x - other.x;
        int dy = y - other.y;
        if (dx < 0)
        {
            return Direction.E;
        }
        if (dx > 0)
        {
            return Direction.W;
        }
        if (dy < 0)
        {
            return Direction.S;
        }
        return Direction.N;
    }

    /// <summary>
    /// Unlike distanceTo, this takes the square root in single-precision float and then widens the
    /// result to double.
    /// </summary>
    public double distance(Vec2I other)
    {
        int dx = x - other.x;
        int dy = y - other.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public Vec2D toVec2D()
    {
        return new Vec2D(this);
    }

    public int dot(Vec2I other)
    {
        return x * other.x + y * other.y;
    }

    public override bool Equals(object other)
    {
        if (other is Vec2I)
        {
            var vec = (Vec2I)other;
            return x == vec.x && y == vec.y;
        }
        // Any argument that is not a Vec2I, including null, falls back to reference equality and
        // so gives false.
        return base.Equals(other);
    }

    public override string ToString()
    {
        return x + "," + y;
    }

    public override int GetHashCode()
    {
        // unchecked makes the multiply wrap on overflow instead of throwing, and equal coordinates
        // always hash alike, which matches Equals.
        unchecked
        {
            return (x * 397) ^ y;
        }
    }
}
