/*
 * Message without a payload beyond its sender; receivers act on its type alone.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Player.Messages
{
    public class CancelMovementMessage : MessageBase
    {
        public CancelMovementMessage(object sender) : base(sender) {}
    }
}
