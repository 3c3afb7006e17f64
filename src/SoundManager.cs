/*
 * Plays sound effects and looping background music through two AudioSources, checking the sound
 * and music PlayerPrefs toggles (default 1, on) on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource efxSource;
    public AudioSource musicSource;

    public AudioClip summerMusic;
    public AudioClip winterMusic;
    public AudioClip autumnMusic;
    public AudioClip quantumMusic;
    public AudioClip rainMusic;

    public AudioClip pickupDotSound;
    public AudioClip pickupCoinSound;
   
    public AudioClip[] showUpSounds;

    public AudioClip powerUpSound;

    public AudioClip playerDieSound;
    public AudioClip[] enemyDieSounds;

    public AudioClip introSound;
    public AudioClip uhohSound;
    public AudioClip countSound;
    public AudioClip buttonClickSound;

    public AudioClip buttonMoveSound;
    public AudioClip unlockSound;
    public AudioClip jumpSound;

    public AudioClip boomSound;

    public AudioClip shakeSound;
    public AudioClip popSound;
    public AudioClip dragBoxSound;

    public AudioClip hopSound;
    public AudioClip punchSound;

    public void PlaySfx(AudioClip clip)
    {
        if (PlayerPrefs.GetInt(Constants.PrefKeySound, 1) == 0)
        {
            return;
        }

        // PlayOneShot lets effects overlap on the one effects source.
        efxSource.PlayOneShot(clip);
    }

    public void PlayRandomizeSfx(params AudioClip[] clips)
    {
        if (PlayerPrefs.GetInt(Constants.PrefKeySound, 1) == 0)
        {
            return;
        }

        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // clips.Length - 1.
        int randomIndex = Random.Range(0, clips.Length); 
        efxSource.PlayOneShot(clips[randomIndex]);
    }

    public void PlayBackgroundMusic(AudioClip clip)
    {
        // The clip is assigned even when music is off, so ResumeBackgroundMusic can start it once
        // music is enabled.
        musicSource.clip = clip;
        if (PlayerPrefs.GetInt(Constants.PrefKeyMusic, 1) == 0)
        {
            // Do not play
            return;
        }

        musicSource.loop = true;
        musicSource.Play();
    }

    public void ResumeBackgroundMusic()
    {
        musicSource.loop = true;
        // Plays only if a clip was set earlier and the music preference is exactly 1.
        if ((musicSource.clip != null) && (PlayerPrefs.GetInt(Constants.PrefKeyMusic, 1) == 1))
        {
            musicSource.Play();
        }
    }

    public void StopBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }
}
