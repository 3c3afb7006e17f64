using System.Collections.Generic;
using UnityEngine;

// Random maze of 31 rows x 28 cols, mirrored left-right. Path cells sit on a lattice of nodes
// (odd rows, odd cols on the left half); carving an edge opens the cell between two nodes.
public class PacmanMapGenerator {

    private const int rows = 31;
    private const int cols = 28;
    private const int nodeRows = 15;
    private const int nodeCols = 7;
    private const char ground = '|';

    private char[] tiles = new char[rows * cols];

    public void GenRandom() {
        for (int i = 0; i < tiles.Length; i++) {
            tiles[i] = ground;
        }

        // spanning tree over the left-half nodes, starting above the ghost house
        var visited = new bool[nodeRows, nodeCols];
        var stack = new List<Vec2I>();
        visited[5, 6] = true;
        Carve(5, 6);
        stack.Add(new Vec2I(5, 6));
        while (stack.Count > 0) {
            Vec2I node = stack[stack.Count - 1];
            List<Vec2I> next = Neighbours(node.x, node.y).FindAll(n => !visited[n.x, n.y]);
            if (next.Count == 0) {
                stack.RemoveAt(stack.Count - 1);
                continue;
            }
            Vec2I pick = next[Random.Range(0, next.Count)];
            visited[pick.x, pick.y] = true;
            Carve(pick.x, pick.y);
            CarveEdge(node.x, node.y, pick.x, pick.y);
            stack.Add(pick);
        }

        // the ring around the ghost house
        CarveEdge(5, 4, 5, 5);
        CarveEdge(5, 5, 5, 6);
        CarveEdge(8, 4, 8, 5);
        CarveEdge(8, 5, 8, 6);
        CarveEdge(5, 4, 6, 4);
        CarveEdge(6, 4, 7, 4);
        CarveEdge(7, 4, 8, 4);

        // no dead ends, plus a few extra loops
        for (int i = 0; i < nodeRows; i++) {
            for (int j = 0; j < nodeCols; j++) {
                if (IsHouseNode(i, j)) {
                    continue;
                }
                List<Vec2I> closed = Neighbours(i, j).FindAll(n => !IsPath(i + n.x + 1, j + n.y + 1));
                int degree = Neighbours(i, j).Count - closed.Count + (j == nodeCols - 1 ? 1 : 0);
                if (closed.Count > 0 && (degree < 2 || Random.value < 0.1f)) {
                    Vec2I pick = closed[Random.Range(0, closed.Count)];
                    CarveEdge(i, j, pick.x, pick.y);
                }
            }
        }

        // tunnels to the outer edge
        int[] tunnelRows = { 7, 9, 19, 21 };
        int first = Random.Range(0, tunnelRows.Length);
        Set(tunnelRows[first], 0, ' ');
        if (Random.value < 0.5f) {
            Set(tunnelRows[(first + 2) % tunnelRows.Length], 0, ' ');
        }

        // mirror the left half onto the right half
        for (int r = 0; r < rows; r++) {
            for (int c = 0; c < cols / 2; c++) {
                Set(r, cols - 1 - c, Get(r, c));
            }
        }

        // ghost house: ground all through, walls on its sides, a door on top
        for (int r = 12; r <= 16; r++) {
            for (int c = 10; c <= 17; c++) {
                Set(r, c, (c == 10 || c == 17) && r != 12 && r != 16 ? '|' : '_');
            }
        }
        Set(12, 13, '-');
        Set(12, 14, '-');

        // dots on the paths, except the edges and where characters start
        for (int r = 0; r < rows; r++) {
            for (int c = 0; c < cols; c++) {
                bool isStart = (r == 11 || r == 23) && (c == 13 || c == 14);
                if (IsPath(r, c) && !isStart && c != 0 && c != cols - 1) {
                    Set(r, c, '.');
                }
            }
        }

        PlacePowerUp(1, 7);
        PlacePowerUp(23, 29);
    }

    public string GetTiles() {
        return new string(tiles);
    }

    // one 'o' in the given rows on the left, mirrored on the right
    private void PlacePowerUp(int fromRow, int toRow) {
        var cells = new List<Vec2I>();
        for (int r = fromRow; r <= toRow; r++) {
            for (int c = 1; c <= 5; c++) {
                if (Get(r, c) == '.') {
                    cells.Add(new Vec2I(r, c));
                }
            }
        }
        Vec2I cell = cells[Random.Range(0, cells.Count)];
        Set(cell.x, cell.y, 'o');
        Set(cell.x, cols - 1 - cell.y, 'o');
    }

    // neighbour nodes an edge may join (none inside the ghost house, no vertical edges on the middle column)
    private List<Vec2I> Neighbours(int i, int j) {
        var result = new List<Vec2I>();
        if (i > 0 && j < nodeCols - 1) result.Add(new Vec2I(i - 1, j));
        if (i < nodeRows - 1 && j < nodeCols - 1) result.Add(new Vec2I(i + 1, j));
        if (j > 0) result.Add(new Vec2I(i, j - 1));
        if (j < nodeCols - 1) result.Add(new Vec2I(i, j + 1));
        return result.FindAll(n => !IsHouseNode(n.x, n.y));
    }

    private bool IsHouseNode(int i, int j) {
        return (i == 6 || i == 7) && (j == 5 || j == 6);
    }

    private void Carve(int i, int j) {
        Set(2 * i + 1, 2 * j + 1, ' ');
    }

    private void CarveEdge(int i1, int j1, int i2, int j2) {
        Set(i1 + i2 + 1, j1 + j2 + 1, ' ');
    }

    private bool IsPath(int r, int c) {
        char t = Get(r, c);
        return t == ' ' || t == '.' || t == 'o';
    }

    private char Get(int r, int c) {
        return tiles[r * cols + c];
    }

    private void Set(int r, int c, char t) {
        tiles[r * cols + c] = t;
    }
}
