/*
 * Flashes a RawImage between two colors using a coroutine. When blinking stops or the object is
 * disabled, it restores the color cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class BlinkingButton : MonoBehaviour
{
    public Color blinkColor1;
    public Color blinkColor2;
    public float blinkRate = 0.5f;

    public bool blinkOnStart = true;

    private RawImage buttonImage;
    private Color originalColor;
    private bool isBlinking;
    private Coroutine blinkCoroutine;


    void Start()
    {
        buttonImage = GetComponent<RawImage>();
        originalColor = buttonImage.color;

        if (blinkOnStart)
        {
            StartBlinking();
        }
    }

    void OnDisable()
    {
        StopBlinking();
    }

    public void StartBlinking()
    {
        // Coroutines cannot start on an inactive object, and the flag stops a second loop from
        // running alongside the first.
        if (!isBlinking && isActiveAndEnabled)
        {
            blinkCoroutine = StartCoroutine(DoBlink());
            isBlinking = true;
        }
    }

    public void StopBlinking()
    {
        if (isBlinking)
        {
            StopCoroutine(blinkCoroutine);
            buttonImage.color = originalColor;
        }

        isBlinking = false;
    }

    /// <summary>
    /// Loops until stopped. One full cycle takes twice blinkRate, which is 1 second with the
    /// default 0.5.
    /// </summary>
    IEnumerator DoBlink()
    {
        while (true)
        {
            GetComponent<RawImage>().color = blinkColor1;
            yield return new WaitForSeconds(blinkRate);
            GetComponent<RawImage>().color = blinkColor2;
            yield return new WaitForSeconds(blinkRate);
        }
    }


}
