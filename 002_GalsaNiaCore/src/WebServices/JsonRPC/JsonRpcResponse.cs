namespace GalsaNia.Core.WebServices.JsonRPC
{
    /// <summary>
    /// A JSON-RPC reply: the typed result, or an error when the call failed.
    /// </summary>
    public class JsonRpcResponse<T>
    {
        public T result;
        public JsonRpcError error;
    }
}
