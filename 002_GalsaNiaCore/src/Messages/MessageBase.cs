namespace GalsaNia.Core.Messages
{
    /// <summary>
    /// Base of the bus messages: keeps the sender that the subclass passes on.
    /// </summary>
    public abstract class MessageBase : IMessage
    {
        private readonly object _sender;

        protected MessageBase(object sender)
        {
            _sender = sender;
        }

        public object Sender
        {
            get { return _sender; }
        }
    }
}
