/*
 * Oscillates the object's local z between moveLength behind and ahead of its starting point.
 */
using UnityEngine;

public class BackForthMovement : MonoBehaviour
{
    Vector3 pos1, pos2;
    public float speed = 10.0f;
    public float moveLength = 0.1f;

    void Start()
    {
        pos1 = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - moveLength);
        pos2 = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + moveLength);
    }

    void Update()
    {
        // The sine is mapped from -1..1 to 0..1. At speed 10 one swing cycle takes 2π/10, about
        // 0.63 s.
        transform.localPosition = Vector3.Lerp(pos1, pos2, (Mathf.Sin(speed * Time.time) + 1.0f) / 2.0f);
    }
}
