using System;
using RENDATIA;
using UnityEngine;

/// <summary>
/// This is manager of windows for main game
/// </summary>
public class UIManager : LocalSingletonBehaviour<UIManager>
{
    // All needs windows
    public WindowAdd WindowAdd;
    public WindowCall WindowCall;
    public WindowCommon1 WindowCommon1;
    public WindowCommon2 WindowCommon2;
    public WindowCreateDream WindowCreateDream;
    public WindowStartFill WindowStartFill;
    public WindowCaptainInfo WindowCaptainInfo;
    public WindowFeedback WindowFeedback;
    public WindowPopUpInputField WindowPopUpInputField;
    public WindowCommunication WindowCommunication;

    // Method open window called from human figure to activate window and set it personal figure insides
    // If openExist is true - try to replace current figure opened in window
    // We cant use default RENDATIA open method, because SetInputFocus in plugin work weird -\_(-_-)_/-
    public void OpenWindowAdd(HumanFigure figure, Action callbackStartOpen = null, Action callbackFinishOpen = null, bool openExist = false)
    {
        // The window is keyed by typeof(WindowAdd).ToString(), so renaming the class or moving it
        // into a namespace changes the key.
        if (!RENDATIA_WindowManager.I.IsOpen(typeof(WindowAdd).ToString()) && !RENDATIA_WindowManager.I.IsOpening(typeof(WindowAdd).ToString()))
        {
            RENDATIA_WindowManager.I.OpenWindow(callbackStartOpen, callbackFinishOpen, typeof(WindowAdd).ToString());

            WindowAdd.Init(figure);
        }
        else
        {
            // When the window is already open or opening and openExist is false, the call does
            // nothing and the shown figure is kept.
            if (openExist)
            {
                RENDATIA_WindowManager.I.OpenWindow(callbackStartOpen, callbackFinishOpen, typeof(WindowAdd).ToString());

                WindowAdd.Init(figure);
            }
        }
    }
}
