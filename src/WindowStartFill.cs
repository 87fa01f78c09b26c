/*
 * Closes the start window on Next and, once the window manager finishes closing, raises
 * OnCloseWindow if it is set.
 */
using System;
using RENDATIA;
using UnityEngine;

public class WindowStartFill : MonoBehaviour
{
    public Action OnCloseWindow;

    public void Next()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishCloseWindow, "WindowStartFill", false, false);
    }

    private void OnFinishCloseWindow()
    {
        // OnCloseWindow is a plain field, so any code can replace or clear it.
        if(OnCloseWindow != null)
        {
            OnCloseWindow();
        }
    }
}
