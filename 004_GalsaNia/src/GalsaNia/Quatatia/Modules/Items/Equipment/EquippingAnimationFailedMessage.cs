/*
 * Message with no data beyond its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class EquippingAnimationFailedMessage : MessageBase
	{
		public EquippingAnimationFailedMessage(object sender) : base(sender)
		{

		}
	}
}
