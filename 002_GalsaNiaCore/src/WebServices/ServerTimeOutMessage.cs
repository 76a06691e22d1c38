using GalsaNia.Core.Messages;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Published by RemoteServices with false when a call to the server timed out, and with true
    /// when the server answers again after that.
    /// </summary>
    public class ServerTimeOutMessage : MessageBase
    {
        public ServerTimeOutMessage(object sender, bool connectionEstablished)
            : base(sender)
        {
            ConnectionEstablished = connectionEstablished;
        }

        public bool ConnectionEstablished { get; private set; }
    }
}
