/*
 * Movement lock message that adds nothing to its base; receivers tell it apart by its type.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Dude;

namespace GalsaNia.Quatatia.Modules.Player.Messages
{
    public class SetMovementLockMessage : AbstractMovementLockMessage
    {
        public SetMovementLockMessage(object sender, MovementLockType movementLockType) : base(sender, movementLockType) {}
    }
}
