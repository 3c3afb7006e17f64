/*
 * Moves the player and boxes of a PlayingPuzzle and keeps an undo history of earlier states.
 * setPuzzle replays a solution string through the same move logic and records each state along the
 * way, then resets. getSolutionIndexOfCurrentState can later tell how far along that path the
 * player is. move edits the puzzle's live box list in place; the history stack holds PuzzleState
 * copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleController {

    private PlayingPuzzle puzzle;
    private Stack<PuzzleState> historyStates = new Stack<PuzzleState>();
    private List<PuzzleState> solutionStates = new List<PuzzleState>();
    private bool isAnyBoxesMovedFromLastTime;

    public PuzzleController() {
    }

    public PlayingPuzzle getPuzzle() {
        return puzzle;
    }

    public void setPuzzle(PlayingPuzzle puzzle, string solution) {
        this.puzzle = puzzle;
        historyStates.Clear();
        solutionStates.Clear();
        // Index 0 is the state before any move; the state after the i-th solution letter sits at
        // index i+1.
        solutionStates.Add(new PuzzleState(puzzle.getBoxPositions(), puzzle.getPlayerPosition()));

        // Letters other than d, u, l, r do not move but still add a repeated state.
        for (int i = 0; i < solution.Length; ++i) {
            if (solution[i] == 'd') {
                move(0, 1);
            } else if (solution[i] == 'u') {
                move(0, -1);
            } else if (solution[i] == 'l') {
                move(-1, 0);
            } else if (solution[i] == 'r') {
                move(1, 0);
            }
            solutionStates.Add(new PuzzleState(puzzle.getBoxPositions(), puzzle.getPlayerPosition()));
        }
        // Clears the history the replay built and restores the start positions.
        this.reset();
    }

    private bool validPlayerPos(Vec2I pos) {
        if (insideMap(pos)) {
            Tile type = puzzle.getTile(pos.x, pos.y);
            if (type == Tile.WALL) {
                return false;
            }
        }

        if (puzzle.isPlayerBounded()) {
            return insideMap(pos);
        } else {
            Rect2I margin = new Rect2I(-1, -1, puzzle.getBounds().width() + 1, puzzle.getBounds().height() + 1);

            return !(pos.x < margin.left() || pos.y < margin.top() ||
                pos.x > margin.right() || pos.y > margin.bottom());
        }
    }

    private bool insideMap(Vec2I pos) {
        return !(pos.x < 0 || pos.y < 0 ||
            pos.x >= puzzle.getBounds().width() ||
            pos.y >= puzzle.getBounds().height());
    }

    /// <summary>
    /// A box moves one cell unless the target is outside the map, a wall or another box; on success
    /// its live list entry is replaced.
    /// </summary>
    private bool tryMoveBox(int box, int dx, int dy) {
        Vec2I oldPos = puzzle.getBoxPositions()[box];
        Vec2I newPos = oldPos.add(dx, dy);
        if (!insideMap(newPos)) {
            return false;
        }

        Tile type = puzzle.getTile(newPos.x, newPos.y);
        if (type == Tile.WALL) {
            return false;
        }

        if (puzzle.getBoxPositions().Contains(newPos)) {
            return false;
        }

        puzzle.getBoxPositions()[box] = newPos;
        return true;
    }

    private void move(int dx, int dy) {
        isAnyBoxesMovedFromLastTime = false;
        Vec2I oldPlayerPos = puzzle.getPlayerPosition();
        Vec2I newPlayerPos = oldPlayerPos.add(dx, dy);
        if (!validPlayerPos(newPlayerPos)) {
            return;
        }
        // Snapshot of the boxes before the push: the loop scans this copy while tryMoveBox writes
        // the live list, and the snapshot becomes the saved history state.
        List<Vec2I> boxPos = new List<Vec2I>();
        boxPos.AddRange(puzzle.getBoxPositions());
        for (int i = 0; i < boxPos.Count; ++i) {
            if (boxPos[i].Equals(newPlayerPos)) {
                if (!tryMoveBox(i, dx, dy)) {
                    isAnyBoxesMovedFromLastTime = false;
                    return;
                }
                isAnyBoxesMovedFromLastTime = true;
            }
        }
        puzzle.setPlayerPosition(newPlayerPos);

        // If the top history state equals the state just reached, the move reversed the previous
        // one, so the entry is popped; stepping right then left leaves the stack as it was.
        // Otherwise the pre-move state is pushed.
        if (historyStates.Count > 0 && historyStates.Peek().getPlayerPosition().Equals(newPlayerPos)) {
            bool equals = true;
            List<Vec2I> historyPoints = historyStates.Peek().getBoxPositions();
            List<Vec2I> currentPoints = puzzle.getBoxPositions();
            for (int i = 0; i < historyPoints.Count; i++) {
                if (!historyPoints[i].Equals(currentPoints[i])) {
                    equals = false;
                }
            }

            if (equals) {
                historyStates.Pop();
            } else {
                historyStates.Push(new PuzzleState(boxPos, oldPlayerPos));
            }

        } else {
            historyStates.Push(new PuzzleState(boxPos, oldPlayerPos));
        }
    }

    /// <summary>
    /// Turns each Character.Direction into a one-cell delta for move; does nothing before a puzzle
    /// is set.
    /// </summary>
    public void key(Character.Direction direction) {
        if (puzzle == null) {
            return;
        }
        if (direction == Character.Direction.DOWN) {
            move(-1, 0);
        } else if (direction == Character.Direction.UP) {
            move(1, 0);
        } else if (direction == Character.Direction.LEFT) {
            move(0, -1);
        } else if (direction == Character.Direction.RIGHT) {
            move(0, 1);
        }
    }

    /// <summary>
    /// Writes the start positions into the live list entry by entry instead of replacing the list.
    /// </summary>
    public void reset() {
        historyStates.Clear();
        for (int i = 0; i < puzzle.getBoxPositions().Count; ++i) {
            puzzle.getBoxPositions()[i] = puzzle.getBoxStartPositions()[i];
        }
        puzzle.setPlayerPosition(puzzle.getPlayerStartPosition());
    }

    /// <summary>
    /// Restores the most recent saved state; an empty history leaves everything unchanged.
    /// </summary>
    public void undo() {
        if (historyStates.Count > 0) {
            PuzzleState state = historyStates.Pop();
            Vec2I playerPosChange = state.getPlayerPosition();
            puzzle.setPlayerPosition(playerPosChange);
            List<Vec2I> boxPosChanges = state.getBoxPositions();
            for (int i = 0; i < boxPosChanges.Count; ++i) {
                puzzle.getBoxPositions()[i] = boxPosChanges[i];
            }
        }
    }

    public bool isAnyBoxesMoved() {
        return isAnyBoxesMovedFromLastTime;
    }

    /// <summary>
    /// Counts net moves, since steps that retrace the previous one are popped.
    /// </summary>
    public int getMovesLength() {
        return historyStates.Count;
    }

    /// <summary>
    /// Returns the first solution index whose state matches the current one, or -1 when the current
    /// state lies off the recorded path.
    /// </summary>
    public int getSolutionIndexOfCurrentState() {
        PuzzleState currentState = new PuzzleState(puzzle.getBoxPositions(), puzzle.getPlayerPosition());
        for (int i = 0; i < solutionStates.Count; i++) {
            if (currentState.Equals(solutionStates[i]))
                return i;
        }
        return -1;
    }
}
