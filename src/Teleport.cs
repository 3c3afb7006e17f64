/*
 * Moves the transform of any collider that enters this trigger to a stored position, set through
 * SetTeleportedPosition, and plays a sound.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{   
    private Vector3 teleportedPosition;

    public void SetTeleportedPosition(Vector3 pos)
    {
        this.teleportedPosition = pos;
    }

    public Vector3 GetTeleportedPosition()
    {
        return this.teleportedPosition;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // localPosition is relative to the entering object's own parent.
        other.transform.localPosition = this.teleportedPosition;
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonMoveSound);      
    }

   
}
