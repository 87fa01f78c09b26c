/*
 * A one-button message dialog: Init sets its texts, the setters store actions for the window
 * manager, and Button1Click closes the window with them and clears both, so the setters must be
 * called again before each showing.
 */
using System;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public class WindowCommon1 : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text buttonText;

    /// <summary>
    /// Passed to CloseWindow as its second and first actions respectively.
    /// </summary>
    private Action finishCloseCallback;
    private Action startCloseCallback;

    public void Init(string title, string desc, string buttonText)
    {
        this.title.text = title;
        this.description.text = desc;
        this.buttonText.text = buttonText;
    }

    public void Button1Click()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(startCloseCallback, finishCloseCallback, "WindowCommon1");
        finishCloseCallback = null;
        startCloseCallback = null;
    }

    public void SetCallbackFinishClose(Action callback)
    {
        finishCloseCallback = callback;
    }

    public void SetCallbackStartClose(Action callback)
    {
        startCloseCallback = callback;
    }
}
