using System;

namespace GalsaNia.Core.Messages
{
    /// <summary>
    /// Synchronous publish/subscribe by message type: a message reaches the subscribers of its own
    /// type and of the types it derives from. A subscription lasts until its token is disposed or
    /// passed to Unsubscribe.
    /// </summary>
    public interface IMessageBus
    {
        MessageSubscriptionToken Subscribe<T>(Action<T> handler) where T : IMessage;

        void Unsubscribe(MessageSubscriptionToken token);

        void Publish<T>(T message) where T : IMessage;
    }
}
