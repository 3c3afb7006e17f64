/*
 * The player character: touching an enemy kills the player, unless powered up, in which case the
 * enemy dies. A power-up coroutine scales the player up, raises speed and blinks for a set time.
 * Revive returns the player to where it died with a short power-up.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Player : Character
{
    private const float PowerUpSpeed = 8f;
    private const float NormalSpeed = 6f;
    public string playerName;
    public string playerId;
    public bool defaultUnlocked;

    public AudioClip[] speakSounds;
    public float speakWaitMin = 1f;
    public float speakWaitMax = 5f;

    [HideInInspector]
    public bool isPoweredUp;
    [HideInInspector]
    public bool isRevivedOnce;
    Coroutine powerUpCoroutine;

    public override void ShowUpAtCell(Vector2 cellPos, float cellSize)
    {
        // Appearing at a cell clears the revive flag and any running power-up, so each new
        // appearance starts fresh.
        isRevivedOnce = false;
        StopPowerUp();
        base.ShowUpAtCell(cellPos, cellSize);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            // The state check stops a dead player from dying again on a second touch. When powered
            // up, the enemy dies instead.
            if (!isPoweredUp && state != State.DEAD)
            {
                Die();
            }
            else if (isPoweredUp)
            {
                Enemy enemy = other.gameObject.GetComponent<Enemy>();
                enemy.Die();
            }
            
        }
        else
        {
            base.OnTriggerEnter(other);
        }      
    }

    public override void Die()
    {
        base.Die();

        // Animate
        this.GetComponentInChildren<Animator>().SetTrigger("Die");

        StartCoroutine(KickedUp());

        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.playerDieSound);
        EventManager.TriggerEvent("PlayerDead");
    }

    public void StartPowerUp(float duration)
    {
        // Stopping first means a new pickup restarts the timer instead of stacking. Picking up
        // another while powered up restarts its full duration.
        StopPowerUp();
        powerUpCoroutine = StartCoroutine(PowerUp(duration));
    }

    public void StopPowerUp()
    {
        // The handle stays set after a power-up ends on its own, so a later call resets the same
        // normal values again.
        if (powerUpCoroutine != null)
        {
            StopCoroutine(powerUpCoroutine);
            transform.localScale = Vector3.one;
            speed = NormalSpeed;
            isPoweredUp = false;
            GetComponent<Blink>().StopBlinking();
        }       
    }

    IEnumerator PowerUp(float duration)
    {
        isPoweredUp = true;
        speed = PowerUpSpeed;
        transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        GetComponent<Blink>().StartBlinking();
        yield return new WaitForSeconds(duration);
        transform.localScale = Vector3.one;
        speed = NormalSpeed;
        isPoweredUp = false;
        GetComponent<Blink>().StopBlinking();
    }

    public void Revive()
    {
        Stop();
        this.transform.position = deadPosition;
        this.transform.rotation = Quaternion.identity;
        // During the 2-second power-up, enemies touched right after reviving die instead of the
        // player.
        StartPowerUp(2f);
        isRevivedOnce = true;
    }

    public void StartSpeaking()
    {
        if (speakSounds.Length > 0)
        {
            StartCoroutine(RepeatSpeaking());
        }
    }

    IEnumerator RepeatSpeaking()
    {
        while (true)
        {
            // Uses a float range for the wait and an int range for the index; the int range
            // excludes speakSounds.Length.
            float speakWait = Random.Range(speakWaitMin, speakWaitMax);
            AudioClip randomSound = speakSounds[Random.Range(0, speakSounds.Length)];

            Singleton<SoundManager>.Instance.PlaySfx(randomSound);
            yield return new WaitForSeconds(speakWait);
        }
    }

    
}
