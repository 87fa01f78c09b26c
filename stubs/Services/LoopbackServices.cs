// Small replacements, on this machine's loopback, for the outside web services the game reaches:
// the social network's sign-in and wall API, the image host, and an SMTP server (the SmtpServer
// package) with STARTTLS for the feedback mail, which it prints as MimeKit reads it. Start() also
// points the game's settings at them.
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using UnityEngine.Networking;

namespace LoopbackServices
{
    public class WallPost
    {
        public string OwnerId, Message, Attachment;
    }

    /// <summary>Base for the HTTP stand-ins: an HttpListener on 127.0.0.1 and a free port.</summary>
    public abstract class LoopbackHttp
    {
        readonly HttpListener listener = new HttpListener();
        public string Address { get; }

        protected LoopbackHttp()
        {
            Address = "127.0.0.1:" + Ports.Free();
            listener.Prefixes.Add("http://" + Address + "/");
            listener.Start();
            Task.Run(Loop);
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(context.Request, context.Response); }
                catch (Exception e) { Reply(context.Response, 500, "text/plain", e.Message); }
            }
        }

        protected abstract void Handle(HttpListenerRequest request, HttpListenerResponse response);

        protected static void Reply(HttpListenerResponse response, int status, string type, string body) => Reply(response, status, type, Encoding.UTF8.GetBytes(body));

        protected static void Reply(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>Query and form fields together (form fields win).</summary>
        protected static Dictionary<string, string> Fields(HttpListenerRequest request, string body)
        {
            var fields = new Dictionary<string, string>();
            foreach (var key in request.QueryString.AllKeys.Where(k => k != null)) fields[key] = request.QueryString[key];
            if (request.ContentType != null && request.ContentType.StartsWith("application/x-www-form-urlencoded"))
                foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            return fields;
        }

        protected static byte[] ReadAll(HttpListenerRequest request)
        {
            using var memory = new MemoryStream();
            request.InputStream.CopyTo(memory);
            return memory.ToArray();
        }

        public void Stop() => listener.Close();
    }

    /// <summary>The social network: sign-in that redirects with a token, wall photo upload and wall posts.</summary>
    public class SocialNetwork : LoopbackHttp
    {
        const string Token = "token-4a1f";
        const string UserId = "1001";
        public readonly ConcurrentBag<byte[]> UploadedPhotos = new ConcurrentBag<byte[]>();
        public readonly ConcurrentQueue<WallPost> Posts = new ConcurrentQueue<WallPost>();
        readonly List<string> savedPhotos = new List<string>();
        int signIns;
        public int SignIns => signIns;
        readonly List<string> albums = new List<string>();

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var raw = ReadAll(request);
            var fields = Fields(request, Encoding.UTF8.GetString(raw));
            string path = request.Url.AbsolutePath;
            if (path == "/authorize")
            {
                Interlocked.Increment(ref signIns);
                // Sign-in shows no page and checks no credentials: every request goes straight to
                // redirect_uri with the same fixed token and user id in the fragment, unlike VK,
                // which has the user log in and grant access first.
                response.Redirect(fields["redirect_uri"] + "#access_token=" + Token + "&expires_in=86400&user_id=" + UserId);
                response.Close();
                return;
            }
            if (path == "/upload")
            {
                var png = Multipart.File(request.ContentType, raw, "photo");
                if (png == null) { Json(response, new { error = "no photo" }); return; }
                UploadedPhotos.Add(png);
                Json(response, new { server = 1, photo = "[{\"photo\":\"p" + UploadedPhotos.Count + "\"}]", hash = "h" + UploadedPhotos.Count });
                return;
            }
            if (!fields.TryGetValue("access_token", out var token) || token != Token)
            {
                Json(response, new { error = new { error_code = 5, error_msg = "User authorization failed" } });
                return;
            }
            switch (path)
            {
                case "/method/photos.getWallUploadServer":
                    Json(response, new { response = new { upload_url = "http://" + Address + "/upload", album_id = -14, user_id = UserId } });
                    break;
                case "/method/photos.saveWallPhoto":
                    int id;
                    // saveWallPhoto stores whatever photo string arrives and echoes hash back
                    // without checking it, and ids are 456000 plus the count (the first saved
                    // photo is 456001), whereas VK checks that photo and hash came from its own
                    // upload server.
                    lock (savedPhotos) { savedPhotos.Add(fields["photo"]); id = 456000 + savedPhotos.Count; }
                    Json(response, new { response = new[] { new { id, owner_id = UserId, hash = fields["hash"] } } });
                    break;
                case "/method/wall.post":
                    Posts.Enqueue(new WallPost { OwnerId = fields["owner_id"], Message = fields["message"], Attachment = fields["attachment"] });
                    Console.WriteLine("[social network] wall post by " + fields["owner_id"] + " with photo " + fields["attachment"] + ": " + fields["message"].Replace("\n", " / ").Replace("\r", ""));
                    Json(response, new { response = new { post_id = Posts.Count } });
                    break;
                case "/method/photos.createAlbum":
                    lock (albums) albums.Add(fields["title"]);
                    Json(response, new { response = new { id = albums.Count, title = fields["title"] } });
                    break;
                case "/method/photos.getAlbums":
                    lock (albums) Json(response, new { response = new { count = albums.Count, items = albums.Select((t, i) => new { id = i + 1, title = t }).ToArray() } });
                    break;
                default:
                    Reply(response, 404, "text/plain", "unknown method");
                    break;
            }
        }

        static void Json(HttpListenerResponse response, object value) => Reply(response, 200, "application/json", JsonSerializer.Serialize(value));
    }

    /// <summary>The image host: stores a base64 image and answers XML whose link points at it.</summary>
    public class ImageHost : LoopbackHttp
    {
        public readonly ConcurrentDictionary<string, byte[]> Images = new ConcurrentDictionary<string, byte[]>();

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var raw = ReadAll(request);
            string path = request.Url.AbsolutePath;
            // An upload is accepted without any Authorization header, and the image is then served
            // by this same listener at the returned link, whereas Imgur's API requires a client id
            // and its links point at its own image domain.
            if (request.HttpMethod == "POST" && path == "/3/image.xml")
            {
                var fields = Fields(request, Encoding.UTF8.GetString(raw));
                var image = Convert.FromBase64String(fields["image"]);
                var id = "i" + (Images.Count + 1);
                Images[id] = image;
                Console.WriteLine("[image host] stored " + id + ".png, " + image.Length + " bytes");
                Reply(response, 200, "text/xml", $"<data success=\"1\" status=\"200\"><id>{id}</id><link>http://{Address}/{id}.png</link></data>");
                return;
            }
            if (Images.TryGetValue(path.Trim('/').Replace(".png", ""), out var bytes)) Reply(response, 200, "image/png", bytes);
            else Reply(response, 404, "text/plain", "not found");
        }
    }

    static class Multipart
    {
        /// <summary>The bytes of the named part of a multipart/form-data body.</summary>
        public static byte[] File(string contentType, byte[] body, string name)
        {
            var boundary = contentType?.Split("boundary=").ElementAtOrDefault(1)?.Trim('"');
            if (boundary == null) return null;
            var text = Encoding.Latin1.GetString(body);
            foreach (var part in text.Split("--" + boundary))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (head < 0 || !part.Substring(0, head).Contains("name=\"" + name + "\"") && !part.Substring(0, head).Contains("name=" + name + ";")) continue;
                var content = part.Substring(head + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                return Encoding.Latin1.GetBytes(content);
            }
            return null;
        }
    }

    /// <summary>An SMTP server on loopback (the SmtpServer package) offering STARTTLS with the run's certificate.</summary>
    public class MailServer
    {
        public readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        public int Port { get; }

        public MailServer(X509Certificate2 certificate)
        {
            Port = Ports.Free();
            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(b => b.Endpoint(new IPEndPoint(IPAddress.Loopback, Port)).IsSecure(false).AllowUnsecureAuthentication(false).Certificate(certificate))
                .Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add(new Store(this));
            services.Add(new AnyUser());
            var server = new SmtpServer.SmtpServer(options, services);
            _ = server.StartAsync(stop.Token);
        }

        public void Stop() => stop.Cancel();

        class Store : MessageStore
        {
            readonly MailServer owner;
            public Store(MailServer owner) { this.owner = owner; }
            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                var bytes = buffer.ToArray();
                owner.Messages.Enqueue(Encoding.UTF8.GetString(bytes));
                var message = MimeKit.MimeMessage.Load(new MemoryStream(bytes), cancellationToken);
                Console.WriteLine("[mail server] message from " + transaction.From.User + "@" + transaction.From.Host + " received, subject: " + message.Subject);
                foreach (var line in (message.TextBody ?? "").Replace("\r", "").Split('\n')) Console.WriteLine("[mail server]   " + line);
                // Every message is answered OK and is only kept in Messages and printed; none is
                // passed on to its recipients, as a real mail server would do.
                return Task.FromResult(SmtpResponse.Ok);
            }
        }

        class AnyUser : UserAuthenticator
        {
            /// <summary>
            /// Any non-empty user name passes with any password, where a real server would check
            /// the pair.
            /// </summary>
            public override Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken token) => Task.FromResult(!string.IsNullOrEmpty(user));
        }
    }

    static class Ports
    {
        public static int Free()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>Starts all three and points the game at them: host mapping, GAME_IMAGE_HOST, GAME_SMTP_HOST/PORT.</summary>
    public class Services
    {
        public SocialNetwork Social { get; private set; }
        public ImageHost Images { get; private set; }
        public MailServer Mail { get; private set; }

        /// <summary>The SMTP server's certificate and key are the PEM files GAME_SMTP_CERT and GAME_SMTP_KEY name; without them there is no mail server.</summary>
        public static Services Start()
        {
            var s = new Services { Social = new SocialNetwork(), Images = new ImageHost() };
            HostMapping.Set("oauth.vk.com", s.Social.Address);
            HostMapping.Set("api.vk.com", s.Social.Address);
            Environment.SetEnvironmentVariable("GAME_IMAGE_HOST", "http://" + s.Images.Address);
            var cert = Environment.GetEnvironmentVariable("GAME_SMTP_CERT");
            var key = Environment.GetEnvironmentVariable("GAME_SMTP_KEY");
            if (cert != null && key != null && File.Exists(cert))
            {
                var pem = X509Certificate2.CreateFromPemFile(cert, key);
                s.Mail = new MailServer(X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null));
                Environment.SetEnvironmentVariable("GAME_SMTP_HOST", "localhost");
                Environment.SetEnvironmentVariable("GAME_SMTP_PORT", s.Mail.Port.ToString());
            }
            return s;
        }

        public void Stop() { Social.Stop(); Images.Stop(); Mail?.Stop(); }
    }
}
