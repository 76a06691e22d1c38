using System;

namespace GalsaNia.Core.Messages
{
    /// <summary>
    /// Handle of one bus subscription. Dispose unsubscribes it; a second Dispose does nothing.
    /// Dropping the token without disposing it keeps the subscription alive.
    /// </summary>
    public class MessageSubscriptionToken : IDisposable
    {
        private IMessageBus _bus;
        private readonly Type _messageType;

        public MessageSubscriptionToken(IMessageBus bus, Type messageType)
        {
            _bus = bus;
            _messageType = messageType;
        }

        /// <summary>
        /// The message type the subscription listens to.
        /// </summary>
        public Type MessageType
        {
            get { return _messageType; }
        }

        public void Dispose()
        {
            IMessageBus bus = _bus;
            if (bus == null)
                return;

            _bus = null;
            bus.Unsubscribe(this);
        }
    }
}
