namespace GalsaNia.Core.Messages
{
    /// <summary>
    /// Anything published on the message bus; it names the object that sent it.
    /// </summary>
    public interface IMessage
    {
        object Sender { get; }
    }
}
