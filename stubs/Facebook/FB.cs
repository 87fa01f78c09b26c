// Stand-in for the Facebook SDK: initialises at once, nobody is logged in, and a shared link is
// logged and answered as posted. No network is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    class ShareResult : IShareResult
    {
        public string Error => null;
        public bool Cancelled => false;
        public string RawResult { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }
        public string TokenString { get; private set; }
    }

    public static class FB
    {
        static int posts;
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
            var result = new ShareResult { PostId = "post" + (++posts), RawResult = "{\"postId\":\"post" + posts + "\"}" };
            Engine.RunOnMainThread(() => callback?.Invoke(result));
        }
    }
}
