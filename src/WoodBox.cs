/*
 * Tints a box while it overlaps any switch.
 */
using UnityEngine;

public class WoodBox : MonoBehaviour
{
    public Material normalMaterial;
    public Material onSwitchMaterial;

    /// <summary>
    /// Counts the switches currently overlapping, so the normal material returns only after the
    /// last one is left.
    /// </summary>
    private int touchingCount;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Switch")
        {
            GetComponentInChildren<MeshRenderer>().material = onSwitchMaterial;
            touchingCount++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Switch")
        {
            touchingCount--;
            if (touchingCount <= 0)
            {
                GetComponentInChildren<MeshRenderer>().material = normalMaterial;
            }
        }
    }
}
