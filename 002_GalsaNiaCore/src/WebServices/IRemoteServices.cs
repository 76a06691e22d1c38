namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Sends the services' calls to the server and hands each answer back to its call.
    /// </summary>
    public interface IRemoteServices
    {
        /// <summary>
        /// A new message with its own request id.
        /// </summary>
        WebMessage CreateMessage();

        /// <summary>
        /// Sends a message that the call has prepared; the answer goes back to that call.
        /// </summary>
        void QueueMessage<T>(AsyncCall<T> call, WebMessage message);

        /// <summary>
        /// Gives every open message its tries back and sends the timed-out ones again.
        /// </summary>
        void ResetQueueTries();
    }
}
