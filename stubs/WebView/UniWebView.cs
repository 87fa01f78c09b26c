// Stand-in for the UniWebView web view component: Load requests the page through HttpClient (host
// mapping honoured) without following a redirect, and reports the page it ended on. Nothing is shown.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public event LoadCompleteDelegate OnLoadComplete;

    public bool toolBarShow;
    public string currentUrl { get; private set; }
    public bool Shown { get; private set; }

    /// <summary>currentUrl becomes the redirect's target, else the page's own address.</summary>
    public void Load(string url)
    {
        Task.Run(async () =>
        {
            bool success = true;
            string error = null, landed = url;
            try
            {
                var reply = await client.GetAsync(HostMapping.Map(url));
                if (reply.Headers.Location != null) landed = reply.Headers.Location.IsAbsoluteUri ? reply.Headers.Location.OriginalString : new Uri(new Uri(url), reply.Headers.Location).ToString();
                else if (!reply.IsSuccessStatusCode) { success = false; error = ((int)reply.StatusCode).ToString(); }
            }
            catch (Exception e) { success = false; error = e.Message; }
            Engine.RunOnMainThread(() =>
            {
                if (this == null) return;
                currentUrl = landed;
                OnLoadComplete?.Invoke(this, success, error);
            });
        });
    }

    public void Show() => Shown = true;
}
