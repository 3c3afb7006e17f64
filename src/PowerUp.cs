/*
 * A blinking pickup. When an object tagged Player enters it, it plays a sound, gives that Player a
 * power-up lasting duration seconds, and removes itself.
 */
using UnityEngine;
using DG.Tweening;

public class PowerUp : MonoBehaviour
{
    public float duration = 5f;

    void Start()
    {
        GetComponent<Blink>().StartBlinking();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.powerUpSound);
            Player player = other.GetComponent<Player>();

            player.StartPowerUp(duration);

            Destroy(this.gameObject);
        }
    }

}
