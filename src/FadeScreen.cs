using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is universal fade screen with animation
/// </summary>
public class FadeScreen : LocalSingletonBehaviour<FadeScreen>
{
    [SerializeField]
    private Image fadeImage; // Image object for fading

    private const float DEFAULT_DURATION_FADE_IN = 0.1f;
    private const float DEFAULT_DURATION_FADE_OUT = 0.1f;
    private const float SMOOTHER = 100;

    // Method has instantly appear or disappear fade
    public void SetFade(bool value)
    {
        // Keeps the image RGB and sets alpha to exactly 1 or 0; appearing shows the image object.
        if (value)
        {
            fadeImage.gameObject.SetActive(true);
        }
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, value ? 1 : 0);
    }

    // Method has start appear with default duration, clear after finish and not use actions
    public void StartFadeIn()
    {
        // The short overloads use the 0.1 s default, no callbacks, and hide the image at the end
        // unless told otherwise.
        StartFadeIn(null, null, DEFAULT_DURATION_FADE_IN, true);
    }

    // Method has start disappear with default duration, clear after finish and not use actions
    public void StartFadeOut()
    {
        StartFadeOut(null, null, DEFAULT_DURATION_FADE_OUT, true);
    }

    // Method has start appear with default duration and personal settings of clearing
    public void StartFadeIn(bool clearScreen)
    {
        StartFadeIn(null, null, DEFAULT_DURATION_FADE_IN, clearScreen);
    }
    
    // Method has start disappear with default duration and personal settings of clearing
    public void StartFadeOut(bool clearScreen)
    {
        StartFadeOut(null, null, DEFAULT_DURATION_FADE_OUT, clearScreen);
    }

    // Method has start appear with default duration, personal settings of actions and clearing
    public void StartFadeIn(Action onStart, Action onEnd, bool clearScreen)
    {
        StartFadeIn(onStart, onEnd, DEFAULT_DURATION_FADE_IN, clearScreen);
    }

    // Method has start disappear with default duration, personal settings of actions and clearing
    public void StartFadeOut(Action onStart, Action onEnd, bool clearScreen)
    {
        StartFadeOut(onStart, onEnd, DEFAULT_DURATION_FADE_OUT, clearScreen);
    }

    // Method has start appear with personal duration and settings about actions and clearing
    public void StartFadeIn(Action onStart, Action onEnd, float duration, bool clearScreen)
    {
        // Alpha is reset to the start value first, so the step count always covers the full 0 to 1
        // span.
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
        StartCoroutine(FadeWorker(onStart, onEnd, duration, 1, clearScreen));
    }

    // Method has start disappear with personal duration and settings about actions and clearing
    public void StartFadeOut(Action onStart, Action onEnd, float duration, bool clearScreen)
    {
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1);
        StartCoroutine(FadeWorker(onStart, onEnd, duration, 0, clearScreen));
    }

    // Worker for fading
    private IEnumerator FadeWorker(Action onStart, Action onEnd, float duration, float endValue, bool clearScreen)
    {
        // The image is always activated before onStart runs. It is hidden at the end only when
        // clearScreen is true, so a fade-in without clearing leaves the screen covered.
        fadeImage.gameObject.SetActive(true);

        if (onStart != null)
        {
            onStart();
        }

        // Example with the 0.1 s default: delta = 1 / (0.1 * 100) = 0.1, iterations = |floor(1 /
        // 0.1)| = 10, and delay = 0.01 s. A fade-out gives delta -0.1 and also 10 steps.
        float delta = (endValue - fadeImage.color.a) / (duration * SMOOTHER);
        int iterations = Mathf.Abs(Mathf.FloorToInt((endValue - fadeImage.color.a) / delta));
        float delay = duration / iterations;

        for(int i = 0; i < iterations; i++)
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeImage.color.a + delta);
            yield return new WaitForSeconds(delay);
        }

        // Snaps to the exact end value, because summed float steps can stop just short of it.
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, endValue);

        if (onEnd != null)
        {
            onEnd();
        }

        if (clearScreen)
        {
            fadeImage.gameObject.SetActive(false);
        }
    }
}
