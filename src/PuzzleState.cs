/*
 * Snapshot of box positions and player position, used for undo history and for matching against
 * recorded solution states. Equality compares boxes by index, so the same boxes listed in a
 * different order are unequal.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PuzzleState {
    private List<Vec2I> boxesPositions;
    private Vec2I playerPosition;

    public PuzzleState(List<Vec2I> boxes, Vec2I player) {
        // Copies the list so later moves on the puzzle's live list leave this snapshot unchanged.
        this.boxesPositions = new List<Vec2I>();
        this.boxesPositions.AddRange(boxes);
        this.playerPosition = player;
    }

    public Vec2I getPlayerPosition() {
        return this.playerPosition;
    }

    public List<Vec2I> getBoxPositions() {
        return boxesPositions;
    }

    override public bool Equals(object other) {
        if (other == null) {
            return false;
        }
        if (other == this) {
            return true;
        }

        PuzzleState otherState = (PuzzleState)other;

        // Unequal hashes rule a pair out before the element-by-element comparison.
        if (this.GetHashCode() != otherState.GetHashCode()) {
            return false;
        }

        bool equals = true;
        for (int i = 0; i < this.boxesPositions.Count; i++) {
            if (!this.boxesPositions[i].Equals(otherState.boxesPositions[i])) {
                equals = false;
            }
        }
        if (equals && this.playerPosition.Equals(otherState.playerPosition)) {
            return true;
        }
        return false;
    }

    public override string ToString() {
        return "player: " + playerPosition.ToString() +
               "boxes: " + boxesPositions.ToString();
    }

    public override int GetHashCode() {
        // Folds each box hash into the running value in list order, then adds the player hash.
        int hash = 17;
        foreach (Vec2I pos in boxesPositions) {
            hash = 37 * hash + pos.GetHashCode();
        }
        hash = 37 * hash + playerPosition.GetHashCode();
        return hash;
    }
}
