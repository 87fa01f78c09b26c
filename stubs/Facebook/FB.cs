// Stand-in for the Facebook SDK: initialises at once, nobody is logged in, and a shared link is
// logged and answered as posted. No network is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }

    class ShareResult : IShareResult { }

    public class AccessToken
    {
        /// <summary>
        /// This is never set in this stub, so IsLoggedIn stays false. In the SDK, a login sets it.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Engine.RunOnMainThread(() => onInitComplete?.Invoke());
        }

        public static void ActivateApp() => Debug.Log("FB.ActivateApp");

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB.ShareLink " + contentURL + " \"" + contentTitle + "\"");
            Engine.RunOnMainThread(() => callback?.Invoke(new ShareResult()));
        }
    }
}
