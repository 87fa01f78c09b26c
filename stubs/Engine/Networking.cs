// Stand-in for the Unity engine's networking (WWW, WWWForm, UnityWebRequest): real HTTP through
// HttpClient. GAME_HOST_MAP sends a named host to an address on this machine (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Host name to loopback address ("api.example=127.0.0.1:5100;..."); a mapped URL is sent over plain HTTP.</summary>
    public static class HostMapping
    {
        static readonly Dictionary<string, string> map = Parse(Environment.GetEnvironmentVariable("GAME_HOST_MAP"));

        static Dictionary<string, string> Parse(string s) =>
            (s ?? "").Split(';', ',').Select(p => p.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim());

        public static void Set(string host, string address) => map[host] = address;

        public static Uri Map(Uri uri)
        {
            if (!map.TryGetValue(uri.Host, out var address)) return uri;
            return new Uri("http://" + address + uri.PathAndQuery + uri.Fragment);
        }

        public static Uri Map(string url) => Map(new Uri(url));

        internal static readonly HttpClient Client = new HttpClient();
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly HttpContent content;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isError { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(string url, HttpContent content) { this.url = url; this.content = content; }

        public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest(url, form.Content());

        public UnityWebRequestAsyncOperation Send() => new UnityWebRequestAsyncOperation { task = Run() };

        async Task Run()
        {
            try
            {
                var response = await HostMapping.Client.PostAsync(HostMapping.Map(url), content);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e) { isError = true; error = e.Message; }
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value)> fields = new List<(string, string)>();
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string name, string value) => fields.Add((name, value));
        public void AddBinaryData(string name, byte[] data, string fileName = "file.dat", string mimeType = "application/octet-stream") => files.Add((name, data, fileName, mimeType));

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.value), f.name);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                multi.Add(part, f.name, f.file);
            }
            return multi;
        }
    }

    /// <summary>GET, or POST when body bytes are given; a yield waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task task;
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;

        public WWW(string url, byte[] postData)
        {
            var content = postData == null ? null : new ByteArrayContent(postData);
            if (content != null) content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            task = Run(url, content);
        }

        async Task Run(string url, HttpContent content)
        {
            try
            {
                var target = Networking.HostMapping.Map(url);
                var response = content == null ? await Networking.HostMapping.Client.GetAsync(target) : await Networking.HostMapping.Client.PostAsync(target, content);
                bytes = await response.Content.ReadAsByteArrayAsync();
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode).ToString();
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>Nothing native is held here: the reply is read whole when it arrives.</summary>
        public void Dispose() { }
    }
}
