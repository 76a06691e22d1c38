/*
 * Carries the upgraded entity and the new upgrade record; StartUpgradeRequest publishes it with
 * the upgrade module's owner as the entity.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Upgrades.Messages
{
    public class UpgradeStartedMessage : MessageBase
    {
        public UpgradeStartedMessage(object sender, GameEntity entity, VOUpgrade upgrade)
            : base(sender)
        {
            Entity = entity;
            Upgrade = upgrade;
        }

        public GameEntity Entity { get; private set; }
        public VOUpgrade Upgrade { get; private set; }
    }
}
