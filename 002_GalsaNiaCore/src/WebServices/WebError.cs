namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// A failed call: the transport's or the server's message, its error code and extra data.
    /// </summary>
    public class WebError
    {
        public string message;
        public int code;
        public object[] data;
    }
}
