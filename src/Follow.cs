/*
 * Trails a target with SmoothDamp, keeping the offset taken when FollowTarget was called. Clearing
 * the target stops the motion.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public Transform target;          //Public variable to store a reference to the player game object
    public float smoothTime = 0.1f;    //Time in which the camera will reach the target.

    private Vector3 velocity = Vector3.zero;    //Store the velocity of the camera

    private Vector3 offset;         //Private variable to store the offset distance between the player and camera

    public void FollowTarget(Transform objToFollow)
    {
        target = objToFollow;

        // Keeps the current relative placement. A target assigned only in the inspector leaves the
        // offset at zero, so the object moves onto the target.
        offset = transform.position - objToFollow.transform.position;
    }

    public void UnFollowTarget()
    {
        target = null;
    }

    void Update()
    {
        if (target == null)
            return;

        Vector3 targetPosition = target.position + offset;

        // velocity carries between frames and is updated by SmoothDamp. smoothTime is roughly the
        // time it takes to reach the target position.
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
    }
}
