/*
 * Bounces a Rigidbody: on each physics step in which it counts as grounded, it sets an upward
 * velocity of jumpHeight.
 */
using UnityEngine;

public class Jumper : MonoBehaviour
{
    public float jumpHeight = 12.0f;

    // Only jump after landing on the ground
    private bool grounded = true;

    void FixedUpdate()
    {
        // Measure when object lands on the ground
        if(!grounded)
        {
            // Counts as landed on the first physics step in which vertical velocity is exactly
            // zero.
            if(GetComponent<Rigidbody>().velocity.y == 0)
            {
                grounded = true;
            }
        }

        if(grounded)
        {
            // Replaces the whole velocity, so any horizontal motion is cleared. Because grounded
            // starts true, the first step jumps.
            GetComponent<Rigidbody>().velocity = new Vector3(0, jumpHeight, 0);
            grounded = false;
        }
    }
}
