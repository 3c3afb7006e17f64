/*
 * Flies this object in straight lines across the map again and again, with a random pause before
 * each flight. RepeatFlyAcross stores the map and starts an endless coroutine. That coroutine
 * waits, asks FindRandomFlyPath for two points just outside the map, then runs Fly between them
 * and loops. RepeatFlyAcross must be called first, because FindRandomFlyPath reads the cell size
 * and grid counts from the stored map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour {
    private MapManager mapInfo;

    /// <summary>
    /// Bounds, in seconds, of the random pause before each flight.
    /// </summary>
    public float waitMin = 1;
    public float waitMax = 5;
    /// <summary>
    /// Bounds in world units per second; a 100-unit path at speed 20 takes 5 seconds.
    /// </summary>
    public float speedMin = 10;
    public float speedMax = 20;
    public float flyHeight = 3;

    public void RepeatFlyAcross (MapManager map) {
        mapInfo = map;
        StartCoroutine(RepeatFlyAcrossMap());
    }

    IEnumerator RepeatFlyAcrossMap () {
        while( true ) {
            yield return new WaitForSeconds(Random.Range(waitMin, waitMax));
            Vector3 from = Vector3.zero;
            Vector3 to = Vector3.zero;
            FindRandomFlyPath(out from, out to);
            // Yielding on the nested coroutine means the next pause starts only after this flight
            // has ended.
            yield return StartCoroutine(Fly(from, to, Random.Range(speedMin, speedMax)));
        }
    }

    void FindRandomFlyPath (out Vector3 from, out Vector3 to) {
        var cellLength = mapInfo.cellSize;
        var mapWidth   = mapInfo.rows * cellLength;
        var mapDepth   = mapInfo.cols * cellLength;
        // The fly area is the map grown by 20 units on every side, so flights begin and end off
        // the map; a 10 by 10 grid of 2-unit cells gives a 60 by 60 area running from -20 to 40.
        var leewayLength = 20f;
        var flyArea = new Rect{
            x = -leewayLength,
            y = -leewayLength,
            width = mapWidth + leewayLength * 2,
            height = mapDepth + leewayLength * 2
        };

        bool flyHorizontal = Random.value > 0.5f;
        if (flyHorizontal) {
            Vector3 left = new Vector3(flyArea.x, flyHeight, Random.Range(flyArea.y, flyArea.y + flyArea.height));
            // The far end mirrors a fresh random value across the same range, so it still lies on
            // the opposite edge but the path usually crosses at an angle.
            Vector3 right = new Vector3(flyArea.x + flyArea.width, flyHeight, flyArea.y + flyArea.y + flyArea.height - Random.Range(flyArea.y, flyArea.y + flyArea.height));

            bool fromLeft = Random.value > 0.5f;
            if (fromLeft) {
                from = left;
                to = right;
            } else {
                from = right;
                to = left;
            }
        } else {
            Vector3 down = new Vector3(Random.Range(flyArea.x, flyArea.x + flyArea.width), flyHeight, flyArea.y);
            Vector3 up =   new Vector3(flyArea.x + flyArea.x + flyArea.width - Random.Range(flyArea.x, flyArea.x + flyArea.width), flyHeight, flyArea.y + flyArea.height);

            bool fromBottom = Random.value > 0.5f;
            if (fromBottom) {
                from = down;
                to = up;
            } else {
                from = up;
                to = down;
            }
        }
    }

    IEnumerator Fly (Vector3 fromPos, Vector3 toPos, float speed) {
        var startTime = Time.time;
        var duration = Vector3.Distance(fromPos, toPos) / speed;

        transform.localRotation = Quaternion.LookRotation(toPos - fromPos);
        while (Time.time < startTime + duration) {
            transform.localPosition = Vector3.Lerp(fromPos, toPos, (Time.time - startTime) / duration);
            yield return null;
        }
        transform.localPosition = toPos;
    }
}
