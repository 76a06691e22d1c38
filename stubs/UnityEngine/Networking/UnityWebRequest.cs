// Stands in for the Unity engine: UnityWebRequest and DownloadHandler, HTTP requests made with HttpClient.
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sent by Send; the answer is taken over on the main thread the first time the request is
    /// looked at after it has arrived. error and isError report failures to reach the server, not
    /// HTTP status codes.
    /// </summary>
    public partial class UnityWebRequest
    {
        private readonly string _method;
        private readonly byte[] _body;
        private readonly string _contentType;
        private Task<WWW.Response> _task;
        private WWW.Response _response;

        internal UnityWebRequest(string url, string method, byte[] body, string contentType, DownloadHandler downloadHandler)
        {
            this.url = url;
            _method = method;
            _body = body;
            _contentType = contentType;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", formData.data, "application/x-www-form-urlencoded", new DownloadHandler());
        }

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        public AsyncOperation Send()
        {
            if (_task == null)
            {
                var headers = _contentType == null ? null : new System.Collections.Generic.Dictionary<string, string> { { "Content-Type", _contentType } };
                _task = WWW.Send(url, _method, _body, headers);
            }
            return new AsyncOperation(() => isDone);
        }

        public bool isDone { get { return Take() != null; } }
        public string error { get { var r = Take(); return r == null || r.Code != 0 ? null : r.Error; } }
        public bool isError { get { return error != null; } }

        private WWW.Response Take()
        {
            if (_response == null && _task != null && _task.IsCompleted)
            {
                _response = _task.Result;
                if (downloadHandler != null) downloadHandler.Receive(_response.Bytes);
            }
            return _response;
        }
    }

    /// <summary>Holds the downloaded bytes; a subclass may turn them into something else when they arrive.</summary>
    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }

        protected internal virtual void Receive(byte[] bytes) { data = bytes; }
    }
}
