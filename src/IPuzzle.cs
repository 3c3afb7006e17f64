using System.Collections.Generic;

public interface IPuzzle {
    void reset();
    List<Vec2I> getBoxStartPositions();
    Vec2I getPlayerStartPosition();
    Vec2I getPlayerPosition();
    void setPlayerPosition(Vec2I playerPosition);
    List<Vec2I> getBoxPositions();
    bool isWon();
}
