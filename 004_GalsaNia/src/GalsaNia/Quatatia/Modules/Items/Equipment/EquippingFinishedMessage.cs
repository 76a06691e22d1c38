/*
 * Message with no data beyond its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class EquippingFinishedMessage : MessageBase
	{
		public EquippingFinishedMessage(object sender) : base(sender)
		{

		}
	}
}
