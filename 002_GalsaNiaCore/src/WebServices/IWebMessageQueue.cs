namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Transport of WebMessages. Send starts a request; answered messages, with their result or
    /// error and status set, are handed out by Receive in the order they arrive.
    /// </summary>
    public interface IWebMessageQueue
    {
        int Timeout { get; set; }
        int MaxTimeout { get; set; }

        void Init();

        void Send(WebMessage msg);

        bool HasNewMessages();

        WebMessage Receive();

        /// <summary>
        /// Sets the tries of the answered messages still waiting in the queue back to 1.
        /// </summary>
        void Reset();
    }
}
