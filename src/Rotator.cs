/*
 * Spins its object about its own y axis each frame while on, starting on: speed 0.25 gives 90
 * degrees a second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    // turns per second about y
    public float speed = 0.25f;

    private bool isRotating = true;

    public void StartRotating() {
        isRotating = true;
    }

    public void StopRotating() {
        isRotating = false;
    }

    private void Update() {
        if (isRotating) {
            transform.Rotate(0f, speed * 360f * Time.deltaTime, 0f);
        }
    }
}
