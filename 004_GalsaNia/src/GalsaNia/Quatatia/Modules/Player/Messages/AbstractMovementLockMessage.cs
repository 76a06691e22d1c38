/*
 * Base for the messages that set or unset a movement lock. The lock type is fixed at construction
 * and is read-only to receivers.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Dude;

namespace GalsaNia.Quatatia.Modules.Player.Messages
{
    public abstract class AbstractMovementLockMessage : MessageBase
    {
        public AbstractMovementLockMessage(object sender, MovementLockType movementLockType) : base(sender)
        {
            MovementLockType = movementLockType;
        }

        public MovementLockType MovementLockType { private set; get; }
    }
}
