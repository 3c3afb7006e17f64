/*
 * Immutable double-precision 2D vector: arithmetic returns new instances, and the floor, ceil and
 * round conversions produce grid positions as Vec2I.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Vec2D {
    public readonly double x;
    public readonly double y;

    public Vec2D(double x, double y) {
        this.x = x;
        this.y = y;
    }

    public Vec2D(Vec2I xy) {
        this.x = xy.x;
        this.y = xy.y;
    }


    public bool isZero() {
        return x == 0 && y == 0;
    }

    public Vec2D add(Direction d) {
        return add(d.x, d.y);
    }

    public Vec2D add(Vec2D other) {
        return add(other.x, other.y);
    }

    public Vec2D add(double dx, double dy) {
        return new Vec2D(x + dx, y + dy);
    }

    public Vec2D subtract(Vec2D other) {
        return new Vec2D(x - other.x, y - other.y);
    }

    public Vec2D multiply(double m) {
        return new Vec2D(x * m, y * m);
    }

    public double magnitude() {
        return Math.Sqrt(x * x + y * y);
    }

    /// <summary>
    /// A zero vector has magnitude 0, so both components become NaN.
    /// </summary>
    public Vec2D unit() {
        double magnitude = this.magnitude();
        return new Vec2D(x / magnitude, y / magnitude);
    }

    /// <summary>
    /// Rotates by a quarter turn: (1, 0) gives (0, -1), which is N on the y-down grid.
    /// </summary>
    public Vec2D normal() {
        return new Vec2D(y, -x);
    }

    /// <summary>
    /// Picks the axis with the larger magnitude. Ties between nonzero axes go horizontal, so (-2,
    /// 2) gives W, and (0, 0) gives O.
    /// </summary>
    public Direction nearestCardinalDirection() {
        if (Math.Abs(x) > Math.Abs(y)) {
            return x < 0 ? Direction.W : Direction.E;
        } else if (Math.Abs(y) > Math.Abs(x)) {
            return y < 0 ? Direction.N : Direction.S;
        } else if (Math.Abs(y) == 0) {
            return Direction.O;
        } else {
            return x < 0 ? Direction.W : Direction.E;
        }
    }

    public double squareDistanceTo(Vec2D other) {
        double dx = this.x - other.x;
        double dy = this.y - other.y;
        return dx * dx + dy * dy;
    }

    public double distanceTo(Vec2D other) {
        return Math.Sqrt(this.squareDistanceTo(other));
    }

    public double dot(Vec2D v) {
        return this.x * v.x + this.y * v.y;
    }

    /// <summary>
    /// Angle in radians between 0 and π, taken from the normalised dot product; a zero-length
    /// vector gives NaN.
    /// </summary>
    public double angleTo(Vec2D v) {
        return Math.Acos(this.dot(v) / (this.magnitude() * v.magnitude()));
    }

    public Vec2I floor() {
        return new Vec2I((int)Math.Floor(this.x), (int)Math.Floor(this.y));
    }

    public Vec2I ceil() {
        return new Vec2I((int)Math.Ceiling(this.x), (int)Math.Ceiling(this.y));
    }

    /// <summary>
    /// Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public Vec2I round() {
        return new Vec2I((int)Math.Round(this.x), (int)Math.Round(this.y));
    }

    override public bool Equals(object other) {
        if (other is Vec2D) {
            Vec2D o = (Vec2D)other;
            // Exact double comparison, so values that differ only by rounding error are unequal.
            return this.x == o.x && this.y == o.y;
        } else {
            return base.Equals(other);
        }
    }

    public override string ToString() {
        return "Vec2D(" + x + ", " + y + ")";
    }

    public override int GetHashCode() {
        return new { x, y }.GetHashCode();
    }
}
