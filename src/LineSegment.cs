/*
 * Immutable two-point segment: the setters return new segments, and direction and normal are
 * derived on demand from end minus start.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]
public class LineSegment {
    private Vec2D startPt;
    private Vec2D endPt;

    public LineSegment(Vec2D start, Vec2D end) {
        startPt = start;
        endPt = end;
    }

    public LineSegment(LineSegment other) {
        this.startPt = other.startPt;
        this.endPt = other.endPt;
    }

    public Vec2D start() {
        return startPt;
    }

    public Vec2D end() {
        return endPt;
    }

    public LineSegment setStart(Vec2D start) {
        return new LineSegment(start, endPt);
    }

    public LineSegment setEnd(Vec2D end) {
        return new LineSegment(startPt, end);
    }

    /// <summary>
    /// Unit vector from start to end; a zero-length segment divides by a zero magnitude and gives
    /// NaN components.
    /// </summary>
    public Vec2D direction() {
        return endPt.subtract(startPt).unit();
    }

    public Vec2D normal() {
        return direction().normal();
    }
}
