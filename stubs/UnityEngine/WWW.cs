// Stands in for the Unity engine: WWW and WWWForm, HTTP requests made with HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the request at once and completes in the background; a coroutine that yields it
    /// resumes once isDone. A POST is made when there is data to send. file:// URLs read the file.
    /// A URL that the host redirects (UnityHost.Redirects) is fetched from where it points; url keeps it.
    /// </summary>
    public partial class WWW : IDisposable
    {
        internal sealed class Response
        {
            public byte[] Bytes = new byte[0];
            public string Error;
            public long Code;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        private static readonly HttpClient Client = new HttpClient();
        private readonly Task<Response> _task;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            _task = Send(url, postData == null ? "GET" : "POST", postData, headers, _cancel.Token);
        }

        /// <summary>There is no download cache, so this downloads every time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get { return _task.IsCompleted; } }
        /// <summary>
        /// Jumps from 0 to 1 when the request completes, unlike Unity, whose progress rises by
        /// fractions while the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>Null on success; otherwise the status ("404 Not Found") or the failure's message.</summary>
        public string error { get { return isDone ? _task.Result.Error : null; } }
        public byte[] bytes { get { return isDone ? _task.Result.Bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>Header names upper-cased, plus STATUS with the status line.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get { return isDone ? _task.Result.Headers : new Dictionary<string, string>(); }
        }

        public AssetBundle assetBundle { get { return isDone && error == null ? AssetBundle.LoadFromMemory(bytes) : null; } }

        /// <summary>Abandons a request still under way.</summary>
        public void Dispose() { _cancel.Cancel(); }

        internal static async Task<Response> Send(string url, string method, byte[] body, Dictionary<string, string> headers, CancellationToken cancel = default(CancellationToken))
        {
            var response = new Response();
            foreach (var redirect in UnityHost.Redirects)
                if (url.StartsWith(redirect.Key, StringComparison.OrdinalIgnoreCase)) url = redirect.Value + url.Substring(redirect.Key.Length);
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    response.Bytes = await File.ReadAllBytesAsync(uri.LocalPath, cancel).ConfigureAwait(false);
                    return response;
                }
                var request = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null) request.Content = new ByteArrayContent(body);
                var sent = headers ?? new Dictionary<string, string>();
                if (body != null && !sent.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                foreach (var h in sent)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var reply = await Client.SendAsync(request, cancel).ConfigureAwait(false))
                {
                    response.Code = (long)reply.StatusCode;
                    response.Bytes = await reply.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                    response.Headers["STATUS"] = "HTTP/" + reply.Version + " " + response.Code + " " + reply.ReasonPhrase;
                    foreach (var h in reply.Headers.Concat(reply.Content.Headers))
                        response.Headers[h.Key.ToUpperInvariant()] = h.Value.Last();
                    if (!reply.IsSuccessStatusCode) response.Error = response.Code + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                response.Error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return response;
        }
    }

    /// <summary>Form fields sent url-encoded.</summary>
    public class WWWForm
    {
        private readonly List<string> _fields = new List<string>();

        public void AddField(string fieldName, string value) { _fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
