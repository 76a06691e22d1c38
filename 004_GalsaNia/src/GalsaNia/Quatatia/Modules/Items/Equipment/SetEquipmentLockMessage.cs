/*
 * Turns the equipment manager's equipping lock on or off.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
	public class SetEquipmentLockMessage : MessageBase
	{
		public SetEquipmentLockMessage(object sender, bool locked) : base(sender)
		{
			Locked = locked;
		}

		public bool Locked
		{
			get;
			private set;
		}
	}
}
