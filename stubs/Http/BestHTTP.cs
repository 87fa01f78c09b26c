// Stand-in for the BestHTTP plug-in: a real form POST (or GET) through HttpClient, honouring the
// engine stand-in's host mapping; the callback runs on the frame loop, as the plug-in's does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));

        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var target = HostMapping.Map(uri);
                    var reply = method == HTTPMethods.Post
                        ? await client.PostAsync(target, new FormUrlEncodedContent(fields))
                        : await client.GetAsync(target);
                    // No status code is kept, so an error reply from the server still comes back
                    // as a response holding its body text.
                    response = new HTTPResponse { DataAsText = await reply.Content.ReadAsStringAsync() };
                }
                catch (Exception e) { Debug.LogWarning("HTTPRequest failed: " + e.Message); }
                Engine.RunOnMainThread(() => callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
