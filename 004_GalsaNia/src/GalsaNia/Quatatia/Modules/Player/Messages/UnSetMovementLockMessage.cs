/*
 * Movement lock message that adds nothing to its base; receivers tell it apart from the set
 * variant by type.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Dude;

namespace GalsaNia.Quatatia.Modules.Player.Messages
{
    public class UnSetMovementLockMessage : AbstractMovementLockMessage
    {
        public UnSetMovementLockMessage(object sender, MovementLockType movementLockType) : base(sender, movementLockType) { }
    }
}
