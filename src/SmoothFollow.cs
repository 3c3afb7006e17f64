/*
 * After each frame's movement, eases toward target plus offset, closing damping × deltaTime of the
 * gap: 3 at 60 fps closes 5%.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

    public Vector3 offset = new Vector3(8f, 14f, 0f);
    public float damping = 3f;

    private Transform target;

    public void Follow(Transform target) {
        this.target = target;
    }

    public void UnFollow() {
        target = null;
    }

    private void LateUpdate() {
        if (target == null) {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, target.position + offset, damping * Time.deltaTime);
    }
}
