/*
 * Privacy policy window that reopens scrolled to the top and closes on request.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public class WindowPrivacyPolicy : MonoBehaviour
{
    [SerializeField] private ScrollRect _rect;

    private void OnEnable()
    {
        // In normalised scroll position, 1 is the top.
        _rect.verticalNormalizedPosition = 1;
    }

    public void Close()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowPrivacyPolicy", true, false);
    }
}
