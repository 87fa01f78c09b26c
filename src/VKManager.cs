/*
 * Singleton client for VK's web API. Login runs the token-in-redirect OAuth flow in a web view and
 * parses the token and user id from the final URL. Every API call returns silently unless both are
 * set. Each request kind keeps one callback field, which is cleared after it runs. Album listing
 * and upload-server lookup use WWW, saving photos and wall posts use BestHTTP form posts, and
 * album creation loads its URL in a web view.
 */
using System;
using System.Text;
using BestHTTP;
using Facebook.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class VKManager : GlobalSingletonBehaviour<VKManager>
{

    /// <summary>
    /// Each field holds the pending callback for one request kind. A second request of the same
    /// kind before the first finishes overwrites it.
    /// </summary>
    private Action authCallback;
    private Action authLoadComplete;
    private Action<string> getAlbumCallback;
    private Action createAlbumCallback;
    private Action<string> getWallUploadServer;
    private Action<string> saveWallPhoto;
    private Action shareCallback;

    System.Net.HttpWebRequest webrequest;
    private UniWebView _webView;

    private string vkId;
    private string accessToken;

    /// <summary>
    /// Prefix of the redirect URL that carries the token after a successful login.
    /// </summary>
    private readonly string OAUTH_START = "https://oauth.vk.com/blank.html#access_token";

    private readonly string AUTORIZATION =
        "https://oauth.vk.com/authorize?client_id={0}&display=mobile&redirect_uri={1}&scope=wall,photos&response_type=token";

    private readonly string SHARE =
        "https://api.vk.com/method/wall.post?owner_id={0}&message={1}&attachment={2}&access_token={3}";

    private readonly string CREATE_ALBUM =
        "https://api.vk.com/method/photos.createAlbum?title={0}&description={1}&access_token={2}";

    private readonly string GET_ALBUMS =
        "https://api.vk.com/method/photos.getAlbums?owner_id={0}&access_token={1}";

    private readonly string GET_WALL_UPLOAD_SERVER =
        "https://api.vk.com/method/photos.getWallUploadServer?access_token={0}";

    private readonly string SAVE_WALL_PHOTO =
        "https://api.vk.com/method/photos.saveWallPhoto?photo={0}&server={1}&hash={2}&access_token={3}";

    /// <summary>
    /// Inserted as client_id in the authorize URL.
    /// </summary>
    private readonly string clientId = "YOUR_VK_APP_ID";

    /// <summary>
    /// When both the id and the token are already set, callbackLoadComplete and callback run at
    /// once; otherwise login happens in a web view.
    /// </summary>
    public void Auth(Action callback, Action callbackLoadComplete = null)
    {
        if (vkId != null && accessToken != null)
        {
            if (callbackLoadComplete != null) callbackLoadComplete();
            if (callback != null) callback();
            return;
        }

        // Kept for HandlerAuth, which calls it on every page load.
        authLoadComplete = callbackLoadComplete;
        _webView = CreateWebView();
        StartCoroutine(AuthVK(callback));
    }

    private IEnumerator AuthVK(Action callback = null, string redirectUri = "https://oauth.vk.com/blank.html")
    {
        string url = string.Format(AUTORIZATION, clientId, redirectUri);
        authCallback = callback;

        // Subscribing before Load ensures the first load event is caught.
        _webView.OnLoadComplete += HandlerAuth;
        _webView.Load(url);
        _webView.Show();
        yield return null;
    }

    public void HandlerAuth(UniWebView webView, bool success, string errorMessage)
    {
        // This runs on every page load, including the login form itself, so only a redirect
        // containing the token prefix completes the login.
        if (authLoadComplete != null) authLoadComplete();
        if (webView.currentUrl.Contains(OAUTH_START))
        {
            char[] charSeparators = new char[] {'&', '='};
            // A redirect ending in #access_token=T&expires_in=N&user_id=U splits into [prefix, T,
            // expires_in, N, user_id, U]. That puts the token at index 1 and the user id last.
            string[] result = webView.currentUrl.Split(charSeparators);

            accessToken = result[1];
            vkId = result[result.Length - 1];

            // Unsubscribing before destroying the view stops further load events from reaching
            // this handler.
            webView.OnLoadComplete -= HandlerAuth;

            if (authCallback != null)
            {
                authCallback();
                authCallback = null;
            }

            Destroy(webView);
            _webView = null;
        }
    }

    public void GetAlbums(Action<string> callback)
    {
        // Without a token and id, the request is skipped and the callback never runs.
        if (vkId == null || accessToken == null) return;

        getAlbumCallback = callback;
        StartCoroutine(WWWGetAlbums());
    }

    IEnumerator WWWGetAlbums()
    {
        string method = string.Format(GET_ALBUMS, vkId, accessToken);

        // WWW with non-null post data sends a POST. Here the body is the same string as the URL.
        byte[] postData = Encoding.UTF8.GetBytes(method);

        using WWW www = new WWW(method, postData);

        yield return www;

        while (!www.isDone)
        {
            yield return null;
        }

        if (getAlbumCallback != null)
        {
            // Hands over the raw response text; any parsing is left to the caller.
            getAlbumCallback(www.text);
            getAlbumCallback = null;
        }
    }

    public void CreateAlbum(Action callback)
    {
        if (vkId == null || accessToken == null) return;

        createAlbumCallback = callback;
        // The album title and description are fixed text.
        string method = string.Format(CREATE_ALBUM, "Dreamfly", "Dreamfly album", accessToken);

        _webView = CreateWebView();
        _webView.OnLoadComplete += HandlerCreateAlbum;
        _webView.Load(method);
        _webView.Show();
    }

    public void HandlerCreateAlbum(UniWebView webView, bool success, string errorMessage)
    {
        // Runs on any load, successful or not, so the callback fires whatever the result.
        webView.OnLoadComplete -= HandlerCreateAlbum;

        if (createAlbumCallback != null)
        {
            createAlbumCallback();
            createAlbumCallback = null;
        }

        StartCoroutine(DelayCloseAlbumCreate(webView));
    }

    private IEnumerator DelayCloseAlbumCreate(UniWebView webView)
    {
        // Waits 0.1 seconds before destroying the web view.
        yield return new WaitForSeconds(0.1f);
        Destroy(webView);
        _webView = null;
    }

    public void GetUrlWallUploadServer(Action<string> callback)
    {
        if (vkId == null || accessToken == null) return;

        getWallUploadServer = callback;
        StartCoroutine(WWWGetUrlWallUploadServer());
    }

    IEnumerator WWWGetUrlWallUploadServer()
    {
        string method = string.Format(GET_WALL_UPLOAD_SERVER, accessToken);

        byte[] postData = Encoding.UTF8.GetBytes(method);

        using WWW www = new WWW(method, postData);

        yield return www;

        while (!www.isDone)
        {
            yield return null;
        }

        if (getWallUploadServer != null)
        {
            getWallUploadServer(www.text);
            getWallUploadServer = null;
        }
    }

    public void SaveWallPhoto(Action<string> callback, string photo, string server, string hash)
    {
        if (vkId == null || accessToken == null) return;

        saveWallPhoto = callback;
        StartCoroutine(WWWSaveWallPhoto(photo, server, hash));
    }

    IEnumerator WWWSaveWallPhoto(string photo, string server, string hash)
    {
        // The parameters go as form fields in the POST body rather than in the query string.
        HTTPRequest request = new HTTPRequest(new Uri("https://api.vk.com/method/photos.saveWallPhoto"),
            HTTPMethods.Post, OnRequestSaveWallPhotoFinished);

        request.AddField("photo", photo);
        request.AddField("server", server);
        request.AddField("hash", hash);
        request.AddField("access_token", accessToken);
        request.Send();

        yield return null;
    }

    void OnRequestSaveWallPhotoFinished(HTTPRequest request, HTTPResponse response)
    {
        if (saveWallPhoto != null)
        {
            // A failed request (network error or timeout) has no response; the callback gets null.
            saveWallPhoto(response != null ? response.DataAsText : null);
            saveWallPhoto = null;
        }
    }

    /// <summary>
    /// Percent-encodes only curly braces. For example, "a{b}" becomes "a%7Bb%7D".
    /// </summary>
    public string GetTrueLink(string link)
    {
        return link.Replace("{", "%7B").Replace("}", "%7D");
    }

    public void Share(string message, string attachments, Action callback)
    {
        if (vkId == null || accessToken == null) return;

        shareCallback = callback;

        HTTPRequest request = new HTTPRequest(new Uri("https://api.vk.com/method/wall.post"), HTTPMethods.Post,
            OnRequestShareFinished);

        // owner_id is the logged-in user's id, so the post goes to that user's own wall.
        request.AddField("owner_id", vkId);
        request.AddField("message", message);
        request.AddField("attachment", attachments);
        request.AddField("access_token", accessToken);
        request.Send();
    }

    void OnRequestShareFinished(HTTPRequest request, HTTPResponse response)
    {
        if (shareCallback != null)
        {
            // The callback runs without the response, whether the post succeeded or not.
            shareCallback();
            shareCallback = null;
        }

        Destroy(_webView);
        _webView = null;
    }

    private UniWebView CreateWebView()
    {
        // Reuses an existing WebView GameObject if one exists, adding a new UniWebView component
        // to it on each call.
        var GO = GameObject.Find("WebView");
        if (GO == null)
        {
            GO = new GameObject("WebView");
        }

        var webView = GO.AddComponent<UniWebView>();
        webView.toolBarShow = true;
        return webView;
    }
}
