/*
 * Parses a text level grid into a tile array and the start positions of the player and boxes, then
 * holds the current positions that PuzzleController moves. Box start positions stay fixed while
 * reset copies them into a separate current list. Win checking reads the current boxes against the
 * goal tiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayingPuzzle : IPuzzle, IPuzzleMap {

    private int width;
    private int height;

    private Tile[,] tiles;

    private Vec2I playerStartPosition;
    private List<Vec2I> boxStartPositions;

    private Vec2I playerPosition;
    private List<Vec2I> boxPositions;

    /// <summary>
    /// Lines are split on "\n" only; width is the longest line, so shorter lines leave their tail
    /// cells as NONE.
    /// </summary>
    public PlayingPuzzle (string puzzleString) {
        string[] lines = puzzleString.Split(new string[] {"\n"}, StringSplitOptions.None);

        for (int y = 0; y < lines.Length; y++) {
            width = Mathf.Max(width, lines[y].Length);
        }
        height = lines.Length;

        tiles = new Tile[width, height];
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                tiles[x, y] = Tile.NONE;
            }
        }

        boxStartPositions = new List<Vec2I>();
        boxPositions = new List<Vec2I>();

        for (int y = 0; y < lines.Length; y++) {
            // A space becomes FLOOR only when a wall appears before it and another later on the
            // same row; for "  # #" cells 0 and 1 stay NONE and cell 3 becomes FLOOR.
            bool beforeFirstWall = true;
            for (int x = 0; x < lines[y].Length; x++) {
                if (lines[y][x] == '#') {
                    tiles[x, y] = Tile.WALL;
                    beforeFirstWall = false;
                } else if (lines[y][x] == ' ') {
                    if (!beforeFirstWall) {
                        //look forward
                        bool noWallFollows = true;
                        for (int z = x; z < lines[y].Length; z++) {
                            if (lines[y][z] == '#') {
                                noWallFollows = false;
                                break;
                            }
                        }

                        if (!noWallFollows) {
                            tiles[x, y] = Tile.FLOOR;
                        }
                    }
                } else if (lines[y][x] == '$') {
                    boxStartPositions.Add(new Vec2I(x, y));
                    tiles[x, y] = Tile.FLOOR;
                } else if (lines[y][x] == '*') {
                    boxStartPositions.Add(new Vec2I(x, y));
                    tiles[x, y] = Tile.GOAL;
                } else if (lines[y][x] == '.') {
                    tiles[x, y] = Tile.GOAL;
                } else if (lines[y][x] == '@') {
                    playerStartPosition = new Vec2I(x, y);
                    tiles[x, y] = Tile.FLOOR;
                } else if (lines[y][x] == '+') {
                    playerStartPosition = new Vec2I(x, y);
                    tiles[x, y] = Tile.GOAL;
                }
            }
        }
        reset();
    }

    public void reset() {
        playerPosition = getPlayerStartPosition();
        // The copy keeps boxStartPositions unchanged while PuzzleController writes new positions
        // into the current list.
        boxPositions = new List<Vec2I>(getBoxStartPositions());
    }

    public List<Vec2I> getBoxStartPositions() {
        return boxStartPositions;
    }

    public Vec2I getPlayerStartPosition() {
        return playerStartPosition;
    }

    public Rect2I getBounds() {
        return new Rect2I(0, 0, width, height);
    }

    public Tile getTile(int x, int y) {
        return tiles[x, y];
    }

    public Vec2I getPlayerPosition() {
        return playerPosition;
    }
    public void setPlayerPosition(Vec2I playerPosition) {
        this.playerPosition = playerPosition;
    }

    /// <summary>
    /// Returns the live list; PuzzleController replaces its entries in place.
    /// </summary>
    public List<Vec2I> getBoxPositions() {
        return boxPositions;
    }

    public bool isPlayerBounded() {
        return true;
    }
    public int getWidth() {
        return width;
    }

    public int getHeight() {
        return height;
    }

    /// <summary>
    /// Won when every box stands on a GOAL tile; the final check makes a puzzle with no boxes never
    /// count as won.
    /// </summary>
    public bool isWon() {
        foreach (Vec2I boxPos in boxPositions) {
            if (tiles[boxPos.x, boxPos.y] != Tile.GOAL) {
                return false;
            }
        }
        return boxPositions.Count > 0;
    }
}
