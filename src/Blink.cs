/*
 * Alternates renderer2's material color between color1 and color2 every rate seconds until
 * StopBlinking, which resets it to white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blink : MonoBehaviour
{
    public Renderer renderer2;
    public Color color1, color2;

    private Coroutine blinkCoroutine;

    public float rate = 0.1f;

    public void StartBlinking()
    {
        // A blink already running is stopped first, so that StopBlinking stops the only one.
        if (blinkCoroutine != null)
        {
            StopCoroutine(blinkCoroutine);
        }
        blinkCoroutine = StartCoroutine(DoBlink());
    }

    public void StopBlinking()
    {
        StopCoroutine(blinkCoroutine);
        renderer2.material.color = Color.white;
    }

    IEnumerator DoBlink()
    {
        while(true)
        {
            renderer2.material.color = color1;
            yield return new WaitForSeconds(rate);
            renderer2.material.color = color2;
            yield return new WaitForSeconds(rate);
        }
    }
}
