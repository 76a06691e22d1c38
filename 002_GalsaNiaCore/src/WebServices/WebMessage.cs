using System.Net;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// One request to the server. RemoteServices creates it, a call fills in url and post data,
    /// and the IWebMessageQueue sends it and stores the answer (result or error, and status) on it.
    /// tries counts how often it has been sent.
    /// </summary>
    public class WebMessage
    {
        public int requestId;
        public string url;
        public string contentType;
        public object[] originalParameters;
        public WebMessagePostData currentPostData;
        public string postData;
        public int tries;
        public string result;
        public string error;
        public WebExceptionStatus status;

        public WebMessage(int requestId)
        {
            this.requestId = requestId;
            status = WebExceptionStatus.Pending;
        }

        /// <summary>
        /// Writes currentPostData as JSON into postData; without post data there is nothing to
        /// send and postData becomes null.
        /// </summary>
        public void BuildPostData()
        {
            postData = currentPostData != null ? RemoteServices.Converter.SerializeObject(currentPostData) : null;
        }
    }
}
