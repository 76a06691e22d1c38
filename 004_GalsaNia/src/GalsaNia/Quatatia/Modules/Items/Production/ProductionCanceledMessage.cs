/*
 * Bus message for a cancelled production, published by CancelProductionCommand with the slot it
 * emptied.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
	public class ProductionCanceledMessage : MessageBase
	{
		public ProductionCanceledMessage(object sender, IProductionSlot slot) : base(sender)
		{
			Slot = slot;
		}

		public IProductionSlot Slot { get; private set; }
	}
}
