namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// The JSON-RPC request body: the method of the source service, the request id and the
    /// parameters in positional order. resend marks a repeated request.
    /// </summary>
    public class WebMessagePostData
    {
        public string method;
        public int id;
        public string source;
        public object[] @params;
        public bool resend;
    }
}
