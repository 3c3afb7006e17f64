/*
 * Axis-aligned rectangle in doubles, stored as its top-left corner plus width and height, with y
 * growing downward so top is y and bottom is y+h. Every operation returns a new rectangle. Integer
 * versions come from flooring or ceiling the corners into Rect2I. The static boundBox helpers
 * derive the smallest enclosing rectangle from the vertices of any Collidable2D.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class Rect2D : Collidable2D {
    public readonly double x;
    public readonly double y;
    public readonly double w;
    public readonly double h;

    public Rect2D(double x, double y, double w, double h) {
        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
    }

    /// <summary>
    /// Converts corner coordinates to a size: (1, 2) to (4, 6) gives w 3 and h 4.
    /// </summary>
    public static Rect2D fromExtremes(double x, double y, double right, double bottom) {
        return new Rect2D(x, y, right - x, bottom - y);
    }

    public static Rect2D fromExtremes(Vec2D min, Vec2D max) {
        return fromExtremes(min.x, min.y, max.x, max.y);
    }

    public double top() { return y; }
    public double left() { return x; }
    public double right() { return x + w; }
    public double bottom() { return y + h; }
    public Vec2D topLeft() { return new Vec2D(left(), top()); }
    public Vec2D topRight() { return new Vec2D(right(), top()); }
    public Vec2D bottomLeft() { return new Vec2D(left(), bottom()); }
    public Vec2D bottomRight() { return new Vec2D(right(), bottom()); }

    public Vec2D midPoint() {
        return new Vec2D(x + (w / 2), y + (h / 2));
    }

    /// <summary>
    /// Half-open test: the left and top edges are inside, the right and bottom edges are not.
    /// </summary>
    public bool contains(double x, double y) {
        return (x >= this.x && x < this.x + w && y >= this.y && y < this.y + h);
    }

    public bool contains(Vec2D pos) {
        return contains(pos.x, pos.y);
    }

    public Vec2D min() { return topLeft(); }
    public Vec2D max() { return bottomRight(); }
    public Vec2D size() { return new Vec2D(w, h); }
    public Vec2D halfSize() { return new Vec2D(w / 2, h / 2); }

    /// <summary>
    /// Overlap holds when the centre distance on each axis is less than the sum of the half sizes.
    /// The strict test means edge-touching rectangles do not overlap: (0,0,2,2) and (2,0,2,2) have
    /// a centre gap of 2, equal to their half-size sum of 2.
    /// </summary>
    public bool overlaps(Rect2D other) {
        Vec2D a = this.midPoint();
        Vec2D b = other.midPoint();
        Vec2D aSize = this.halfSize();
        Vec2D bSize = other.halfSize();

        return (Math.Abs(a.x - b.x) < (aSize.x + bSize.x))
          && (Math.Abs(a.y - b.y) < (aSize.y + bSize.y));
    }

    public Rect2I floor() {
        return Rect2I.fromExtremes(min().floor(), max().floor());
    }

    public Rect2I ceil() {
        return Rect2I.fromExtremes(min().ceil(), max().ceil());
    }

    /// <summary>
    /// Floors the min corner and ceils the max so the result covers the rectangle: (0.5,0.5,1,1)
    /// gives corners (0,0) and (2,2).
    /// </summary>
    public Rect2I integral() {
        return Rect2I.fromExtremes(min().floor(), max().ceil());
    }

    override public bool Equals(object other) {
        if (other is Rect2D) {
            Rect2D o = (Rect2D)other;
            return this.x == o.x &&
                this.y == o.y &&
                this.w == o.w &&
                this.h == o.h;
        } else {
            return base.Equals(other);
        }
    }

    public override string ToString() {
        return "Rect2D(" + x + ", " + y + ", " + w + ", " + h + ")";
    }

    public override int GetHashCode() {
        // The hash is built from an anonymous type, so it follows the field values that Equals
        // compares.
        return new { x, y, w, h }.GetHashCode();
    }

    public Rect2D scale(double m) {
        return new Rect2D(x * m, y * m, w * m, h * m);
    }

    public Rect2D translate(Vec2D other) {
        return translate(other.x, other.y);
    }

    public Rect2D translate(double dx, double dy) {
        return new Rect2D(x + dx, y + dy, w, h);
    }

    /// <summary>
    /// Corners in order top-left, top-right, bottom-right, bottom-left; edges uses this order
    /// through Poly2D.
    /// </summary>
    public List<Vec2D> vertices() {
        List<Vec2D> ret = new List<Vec2D>();
        ret.Add(new Vec2D(this.x, this.y));
        ret.Add(new Vec2D(this.x + this.w, this.y));
        ret.Add(new Vec2D(this.x + this.w, this.y + this.h));
        ret.Add(new Vec2D(this.x, this.y + this.h));
        return ret;
    }

    public List<LineSegment> edges() {
        return new Poly2D(this.vertices()).edges();
    }

    public Vec2D center() {
        return new Vec2D(this.x + this.w / 2.0, this.y + this.h / 2.0);
    }

    /// <summary>
    /// Each extreme starts at the opposite infinity so the first point sets all four; an empty list
    /// leaves the infinities and yields infinite coordinates.
    /// </summary>
    public static Rect2D boundBox(List<Vec2D> vertices) {
        double left = double.PositiveInfinity;
        double right = double.NegativeInfinity;
        double top = double.PositiveInfinity;
        double bottom = double.NegativeInfinity;

        foreach (Vec2D p in vertices) {
            if (p.x < left) left = p.x;
            if (p.x > right) right = p.x;
            if (p.y < top) top = p.y;
            if (p.y > bottom) bottom = p.y;
        }

        return Rect2D.fromExtremes(left, top, right, bottom);
    }

    public static Rect2D boundBox(Collidable2D shape) {
        if (shape is Rect2D) {
            // Rect2D inputs are returned as the same instance rather than rebuilt.
            return (Rect2D)shape;
        }
        return Rect2D.boundBox(shape.vertices());
    }

    public static Rect2D boundBoxShapes(List<Collidable2D> shapes) {
        List<Vec2D> allVerts = new List<Vec2D>();
        foreach (Collidable2D shape in shapes) {
            allVerts.AddRange(shape.vertices());
        }
        return Rect2D.boundBox(allVerts);
    }
}
