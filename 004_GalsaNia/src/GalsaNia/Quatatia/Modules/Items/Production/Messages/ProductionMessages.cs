/*
 * Production bus messages. ProductionAcceleratedMessage carries only its sender and is published
 * by FinishProductionRequest. ProductionSlotUnlockedMessage also carries the slot that
 * UnlockProductionSlotRequest unlocked.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Production.Messages
{
    public class ProductionAcceleratedMessage : MessageBase
    {
        public ProductionAcceleratedMessage(object sender) : base(sender)
        {}
    }

    public class ProductionSlotUnlockedMessage : MessageBase
    {
        public ProductionSlotUnlockedMessage(object sender, IProductionSlot slot) : base(sender)
        {
            Slot = slot;
        }

        public IProductionSlot Slot { get; private set; }
    }
}
