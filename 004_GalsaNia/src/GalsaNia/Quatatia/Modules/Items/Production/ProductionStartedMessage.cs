/*
 * Message carrying the production slot that a production was started in; the slot is set once.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Production {
    public class ProductionStartedMessage : MessageBase {
        public ProductionStartedMessage(object sender, IProductionSlot slot) : base(sender) {
            Slot = slot;
        }

        public IProductionSlot Slot { get; private set; }
    }
}
