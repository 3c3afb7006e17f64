public interface IPuzzleMap {
    Rect2I getBounds();
    Tile getTile(int x, int y);
    int getWidth();
    int getHeight();
    bool isPlayerBounded();
}
