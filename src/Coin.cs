/*
 * Collects a coin when an object tagged Player enters its trigger: it plays a sound, adds one
 * coin, refreshes and saves the total, and removes itself.
 */
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour {

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
			Singleton<SoundManager>.Instance.PlaySfx (Singleton<SoundManager>.Instance.pickupCoinSound);
			Singleton<GameManager>.Instance.numCoins++;
			Singleton<UIManager>.Instance.UpdateCoinScore ();
            Destroy(gameObject);
		}
    }
}
