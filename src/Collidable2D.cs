/*
 * Types with a 2D outline give it as a list of Vec2D vertices.
 */
using System.Collections.Generic;

public interface Collidable2D {
    List<Vec2D> vertices();
}
