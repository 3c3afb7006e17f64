/*
 * Collects a dot when an object tagged Player enters its trigger: it plays a sound, raises the
 * shared score and collected-dot count by one each, and destroys itself.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Dot : MonoBehaviour {

    private void OnTriggerEnter(Collider other) {
        // Any collider without the Player tag passes through with no effect.
        if (other.tag == "Player") {
			Singleton<SoundManager>.Instance.PlaySfx (Singleton<SoundManager>.Instance.pickupDotSound);
			Singleton<GameManager>.Instance.score++;
			Singleton<GameManager>.Instance.mapDotsCollected++;
			Destroy (gameObject);
        }
    }

    private void JumpAndDestroy () {
        var seq = DOTween.Sequence();
        var randomDirection = transform.position + new Vector3(
            UnityEngine.Random.Range(-4f, 4f),
            0,
            UnityEngine.Random.Range(-4f, 4f));
        var randomJumpPower = UnityEngine.Random.Range(2f, 4f);
        var randomNumJumps = UnityEngine.Random.Range(1, 3);
        seq.AppendCallback(() => {
            Destroy(GetComponent<Collider>());
        })
            .Append(transform.DOJump(randomDirection, randomJumpPower, randomNumJumps, 1f))
            .AppendCallback(()=> {
                Destroy(gameObject);
            });
    }

}
