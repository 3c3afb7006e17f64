/*
 * Adds enemy behavior to Character. It chooses a turn toward or away from the player by grid
 * distance. On death it plays a sound and a knock-up effect, then respawns at the start cell after
 * a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Enemy : Character
{
    public float respawnDuration = 5f;
    public int rangeToAttackOrRun = 10;

    /// <summary>
    /// Scores each turnable direction by the cell distance from the cell it leads to up to the
    /// player, and keeps the smallest. It skips the reverse of the current heading so the enemy
    /// does not double back. Ties keep the earlier entry, and if only the reverse is offered the
    /// first entry is returned. An empty list yields UNDEFINED.
    /// </summary>
    public Direction FindDirectionCloserToPlayer(Vector2 playerCellPos, ref List<Direction> turnableDirections)
    {
        if (turnableDirections.Count == 0)
        {
            return Direction.UNDEFINED;
        }

        Direction oppositeDirection = MiscUtil.FindOppositeDirection(currentHeading);
        Direction closestDirection = turnableDirections[0];

        float minDistance = 1000000f;

        for (int i = 0; i < turnableDirections.Count; i++)
        {
            if (oppositeDirection == turnableDirections[i])
            {
                continue;
            }

            Vector2 destCell = MiscUtil.FindDestinationCell(currentCell, turnableDirections[i]);
            int destToPlayerCellDistance = MiscUtil.ComputeCellDistance(destCell, playerCellPos);
            if (destToPlayerCellDistance < minDistance)
            {
                minDistance = destToPlayerCellDistance;
                closestDirection = turnableDirections[i];
            }
        }

        return closestDirection;
    }

    /// <summary>
    /// Runs the same scan but keeps the largest distance. The maximum starts at 0 and the test is
    /// strict, so if every candidate is at distance 0 the first entry is the result.
    /// </summary>
    public Direction FindDirectionFurtherFromPlayer(Vector2 playerCellPos, ref List<Direction> turnableDirections)
    {
        if (turnableDirections.Count == 0)
        {
            return Direction.UNDEFINED;
        }

        Direction oppositeDirection = MiscUtil.FindOppositeDirection(currentHeading);
        Direction farthestDirection = turnableDirections[0];

        float maxDistance = 0f;

        for (int i = 0; i < turnableDirections.Count; i++)
        {
            if (oppositeDirection == turnableDirections[i])
            {
                continue;
            }

            Vector2 destCell = MiscUtil.FindDestinationCell(currentCell, turnableDirections[i]);
            int destToPlayerCellDistance = MiscUtil.ComputeCellDistance(destCell, playerCellPos);
            if (destToPlayerCellDistance > maxDistance)
            {
                maxDistance = destToPlayerCellDistance;
                farthestDirection = turnableDirections[i];
            }
        }
        return farthestDirection;
    }

    public override void Die()
    {
        base.Die();
        Singleton<SoundManager>.Instance.PlayRandomizeSfx(Singleton<SoundManager>.Instance.enemyDieSounds);
        StartCoroutine(KickedUpAndDisappear());
        // Both coroutines run in parallel, so the respawn timer starts at the moment of death.
        StartCoroutine(ReSpawn(respawnDuration));
    }

    /// <summary>
    /// Waits afterDuration seconds, then reappears at startCell. Each respawn adds 0.1 to speed and
    /// the increase accumulates, so three deaths add 0.3.
    /// </summary>
    public IEnumerator ReSpawn(float afterDuration)
    {
        yield return new WaitForSeconds(afterDuration);

        // Increase speed
        speed = speed + 0.1f;
        // Respawn
        ShowUpAtCell(startCell, cellSize);
    }
}
