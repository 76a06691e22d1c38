/*
 * Carries the entity whose upgrades changed, with the sender passed on to MessageBase.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
    public class UpgradeChangedMessage : MessageBase
    {
        public UpgradeChangedMessage(object sender, GameEntity entity) : base(sender)
        {
            Entity = entity;
        }

        public GameEntity Entity { get; private set; }
    }
}
