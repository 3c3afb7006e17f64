/*
 * Polygon stored as an ordered vertex list whose centre is the mean of the vertices, computed once
 * in the constructor. edges closes the outline by joining the last vertex back to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[System.Serializable]
public class Poly2D : Collidable2D {
	private List<Vec2D> verts;
    private Vec2D centre;

	public Poly2D(List<Vec2D> vertices) {
		// The list is kept by reference, so later changes to it show up in vertices and edges but
		// not in the stored centre.
		this.verts = vertices;
        Vec2D sum = new Vec2D(0.0, 0.0);
        foreach (Vec2D v in this.verts) {
            sum = sum.add(v);
        }
        this.centre = sum.multiply(1.0/this.verts.Count);
	}

    public Poly2D(params Vec2D[] vertices) {
        List<Vec2D> list = new List<Vec2D>();
        list.AddRange(vertices);
        this.verts = list;
        Vec2D sum = new Vec2D(0.0, 0.0);
        foreach (Vec2D v in this.verts) {
            sum = sum.add(v);
        }
        this.centre = sum.multiply(1.0/this.verts.Count);
    }

	/// <summary>
	/// For vertices A, B, C the result is CA, AB, BC; fewer than two vertices gives an empty list.
	/// </summary>
	public List<LineSegment> edges() {
        var res = new List<LineSegment>();
        if (this.verts.Count < 2) return res;

		Vec2D last = this.verts[this.verts.Count - 1];

		foreach (Vec2D v in this.verts) {
			res.Add(new LineSegment(last, v));
			last = v;
		}
        return res;
	}

	public List<Vec2D> vertices() {
		return verts;
	}

	public Vec2D center() {
        return centre;
	}

	public override string ToString() {
		string str = "Poly2D[";

		foreach (Vec2D v in verts) {
            str += v.ToString() + ", ";
		}
		str += "]";
		return str;
	}
}
