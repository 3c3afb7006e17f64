/*
 * Handlers for animation events, each playing one SoundManager sound effect.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public void OnHop()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Instance.hopSound);
    }

    public void OnFlappyBirdJump()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Instance.jumpSound);
    }
}
