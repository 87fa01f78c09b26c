/*
 * Runs the startup handshake with PlayFab: it registers an account if none is stored, logs in,
 * then reads title data to check the app version and the limit on new dreams. The Dreamfly button
 * stays disabled through CanContinue until the device turns out to be offline, a request fails, or
 * the local version is not older than the server's. Any registration, login or title data failure
 * lets the player continue without the server.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using System;
using System.Globalization;
using RENDATIA;

public class LoadScreenManager : LocalSingletonBehaviour<LoadScreenManager>
{
    public const int Password = 123456;

    private bool canContinue;
    /// <summary>
    /// The setter copies the flag onto the loader's Dreamfly button, so the player cannot go on in
    /// the middle of the handshake.
    /// </summary>
    public bool CanContinue
    {
        get { return canContinue; }
        set
        {
            canContinue = value;
            Loader.I.ButtonDreamfly.interactable = value;
        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;

        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        CanContinue = false;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CanContinue = true;
            return;
        }
        // An empty username means no account has been registered on this device yet.
        if (UserData.I.PlayFabUsername.Equals(string.Empty))
        {
            Register();
        }
        else
        {
            Login();
        }
    }

    private void Register()
    {
        RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest();
        // A GUID without dashes has 32 hex characters; keeping the first 20 gives a random
        // username.
        string username = Guid.NewGuid().ToString();
        username = username.Replace("-", string.Empty);
        username = username.Substring(0, 20);
        request.Username = username;
        request.Password = Password.ToString();
        request.RequireBothUsernameAndEmail = false;

        PlayFabClientAPI.RegisterPlayFabUser(request, res =>
        {
            OnRegisterSucceed(request.Username);
        }
        , error =>
        {
            OnRegisterFailed(error);
        });
    }

    private void OnRegisterSucceed(string username)
    {
        // The username is only held in memory here and reaches PlayerPrefs on the next
        // UserData.SaveUser.
        UserData.I.PlayFabUsername = username;
        Login();
    }

    private void OnRegisterFailed(PlayFabError error)
    {
        CanContinue = true;
    }

    private void Login()
    {
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest
        { Username = UserData.I.PlayFabUsername, Password = Password.ToString() };

        PlayFabClientAPI.LoginWithPlayFab(request, res =>
        {
            OnLoginSucceed();
        }
        , error =>
        {
            OnLoginFailed(error);
        });


    }
    private void OnLoginSucceed()
    {
        GetInfo();
    }

    private void OnLoginFailed(PlayFabError error)
    {
        CanContinue = true;
    }

    private void GetInfo()
    {
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest()
        {
            Keys = new List<string>() { "CountChangesDreams", "GameVersion" }
        }, OnGetResultPlayfab, OnErrorPlayfab);
    }

    private void OnGetResultPlayfab(GetTitleDataResult result)
    {
        // Only keys the server returned are visited. CanContinue is set on this path only inside
        // GameVersionHandler.
        foreach (var data in result.Data.Keys)
        {
            if (data.Equals("GameVersion"))
            {
                GameVersionHandler(result.Data["GameVersion"]);
            }
            else if (data.Equals("CountChangesDreams"))
            {
                MaxCountNewDreamsHandler(Convert.ToInt32(result.Data["CountChangesDreams"]));
            }
        }
    }

    private void OnErrorPlayfab(PlayFabError error)
    {
        // Falls back to three new dreams when title data cannot be read.
        UserData.I.MaxCountNewDreams = 3;
        CanContinue = true;
    }

    private void GameVersionHandler(string version)
    {
        // Compared part by part, so 1.10 is newer than 1.9; a version of one part reads as N.0.
        Version ReadVersion(string text) => Version.Parse(text.Contains(".") ? text : text + ".0");
        Version playfabVersion = ReadVersion(version);
        Version localVersion = ReadVersion(Application.version);
        // Example: remote 1.3 and local 1.2.5 give 1.2.5 < 1.3, so the update window opens and
        // CanContinue stays false. Equal versions let the player continue.
        if (localVersion < playfabVersion)
        {
            UIManager.I.WindowCommon1.Init(RENDATIA_LocalizationManager.I.GetLocalizedString("lbl_info_title"), RENDATIA_LocalizationManager.I.GetLocalizedString("lbl_update_app_text"), RENDATIA_LocalizationManager.I.GetLocalizedString("btn_ok"));
            UIManager.I.WindowCommon1.SetCallbackFinishClose(OnWindowUpdateClosed);
            RENDATIA_WindowManager.I.OpenWindow(null, null, "WindowCommon1", false);
        }
        else
        {
            CanContinue = true;
        }
      
    }

    private void OnWindowUpdateClosed()
    {

    }

    /// <summary>
    /// Stores the server's limit in UserData. SaveUser does not write it, so it lasts only for this
    /// run.
    /// </summary>
    private void MaxCountNewDreamsHandler(int count)
    {
        UserData.I.MaxCountNewDreams = count;
    }
}
