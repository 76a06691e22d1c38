/*
 * Published by FinishUpgradeCommand and carries the completed upgrade record.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
    public class UpgradeFinishedMessage : MessageBase
    {
        public UpgradeFinishedMessage(object sender, VOUpgrade upgrade) : base(sender)
        {
            Upgrade = upgrade;
        }

        public VOUpgrade Upgrade { get; private set; }
    }
}
