/// <summary>
/// Kinds of grid tile; NONE comes first, so default(Tile) is NONE.
/// </summary>
public enum Tile {
    NONE,
    WALL,
    FLOOR,
    GOAL
}
