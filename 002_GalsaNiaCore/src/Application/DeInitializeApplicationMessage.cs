using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Asks everything to drop the session's state before the next login; the initializer
    /// deinitializes the services it brought up.
    /// </summary>
    public class DeInitializeApplicationMessage : MessageBase
    {
        public DeInitializeApplicationMessage(object sender) : base(sender)
        {
        }
    }
}
