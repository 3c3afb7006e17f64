/*
 * Integer counterpart of Rect2D: a top-left corner plus width and height on a y-down grid, used
 * for map bounds and cell ranges. Right and bottom are exclusive, so a rectangle covers columns x
 * to x+w-1. Centre and half size are computed in doubles, so odd sizes keep their half cells.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Rect2I {
    public readonly int x;
    public readonly int y;
    public readonly int w;
    public readonly int h;

    public Rect2I(int x, int y, int w, int h) {
        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
    }

    public static Rect2I fromExtremes(int x, int y, int right, int bottom) {
        return new Rect2I(x, y, right - x, bottom - y);
    }

    public static Rect2I fromExtremes(Vec2I min, Vec2I max) {
        return fromExtremes(min.x, min.y, max.x, max.y);
    }

    /// <summary>
    /// Treats max as a cell to include: min (1,1) and max (3,3) give width and height 3.
    /// </summary>
    public static Rect2I fromExtremesInclusive(Vec2I min, Vec2I max) {
        return fromExtremes(min, max.add(1, 1));
    }

    public int left() {
        return x;
    }

    public int top() {
        return y;
    }

    public int width() {
        return w;
    }

    public int height() {
        return h;
    }
        
    public int bottom() {
        return y + h;
    }

    public int right() {
        return x + w;
    }

    public Vec2I topLeft() {
        return new Vec2I(x, y);
    }

    public Vec2I topRight() {
        return new Vec2I(right(), top());
    }

    public Vec2I bottomLeft() {
        return new Vec2I(left(), bottom());
    }

    public Vec2I bottomRight() {
        // Gives the same corner as (right, bottom), built from the size vector.
        return this.topLeft().add(this.size());
    }

    public Vec2D midPoint() {
        return new Vec2D(x + (w / 2.0), y + (h / 2.0));
    }

    /// <summary>
    /// Half-open test: Rect2I(0,0,3,3) contains (2,2) but not (3,3).
    /// </summary>
    public bool contains(int x, int y) {
        return x >= this.x && x < this.x + w && y >= this.y && y < this.y + h;
    }

    public bool contains(Vec2I pos) {
        return contains(pos.x, pos.y);
    }

    public Vec2I min() {
        return topLeft();
    }

    public Vec2I max() {
        return bottomRight();
    }

    public Vec2I size() {
        return new Vec2I(w, h);
    }

    public Vec2D halfSize() {
        return new Vec2D(w / 2.0, h / 2.0);
    }

    /// <summary>
    /// Uses the same strict centre test as Rect2D.overlaps, so rectangles sharing only an edge do
    /// not overlap.
    /// </summary>
    public bool overlaps(Rect2I other) {
        Vec2D a = midPoint();
        Vec2D b = other.midPoint();
        Vec2D aSize = halfSize();
        Vec2D bSize = other.halfSize();

        return (Math.Abs(a.x - b.x) < (aSize.x + bSize.x))
          && (Math.Abs(a.y - b.y) < (aSize.y + bSize.y));
    }

    public Rect2D toRect2D() {
        return new Rect2D(x, y, w, h);
    }

    override public bool Equals(object other) {
        if (other is Rect2I) {
            Rect2I o = (Rect2I)other;
            return this.x == o.x &&
                this.y == o.y &&
                this.w == o.w &&
                this.h == o.h;
        } else {
            return base.Equals(other);
        }
    }

    public override string ToString() {
        return "Rect2I(" + x + ", " + y + ", " + w + ", " + h + ")";
    }

    public override int GetHashCode() {
        return new { x, y, w, h }.GetHashCode();
    }

    public Rect2I scale(int m) {
        return new Rect2I(x * m, y * m, w * m, h * m);
    }

    public Rect2D scale(double m) {
        return new Rect2D(x * m, y * m, w * m, h * m);
    }

    public Rect2I translate(int dx, int dy) {
        return new Rect2I(x + dx, y + dy, w, h);
    }

    /// <summary>
    /// Expands each side by the amount, so width grows by twice gx: Rect2I(2,2,1,1).grow(1,1) is
    /// Rect2I(1,1,3,3).
    /// </summary>
    public Rect2I grow(int gx, int gy) {
        return new Rect2I(x - gx, y - gy, w + 2 * gx, h + 2 * gy);
    }

    /// <summary>
    /// Smallest rectangle covering both, taking the smaller left and top and the larger right and
    /// bottom.
    /// </summary>
    public Rect2I union(Rect2I other) {
        return Rect2I.fromExtremes(Mathf.Min(this.x, other.x),
                Mathf.Min(this.y, other.y),
                Mathf.Max(this.right(), other.right()),
                Mathf.Max(this.bottom(), other.bottom()));
    }
}
