/*
 * A dialog that reports a yes or no answer: Button1Click passes true and ButtonClose passes false
 * to the action from SetCallbackResult, before the sound and the close.
 */
using System;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public class WindowCommon2 : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text buttonText;

    private Action<bool> callback;

    public void Init(string title, string desc, string buttonText)
    {
        this.title.text = title;
        description.text = desc;
        this.buttonText.text = buttonText;
    }

    /// <summary>
    /// The action is called directly and cleared after each click, so SetCallbackResult has to run
    /// before every showing.
    /// </summary>
    public void Button1Click()
    {
        callback.Invoke(true);
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCommon2");
        callback = null;
    }

    public void ButtonClose()
    {
        callback.Invoke(false);
        
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCommon2");
        callback = null;
    }

    public void SetCallbackResult(Action<bool> callback)
    {
        this.callback = callback;
    }
}
