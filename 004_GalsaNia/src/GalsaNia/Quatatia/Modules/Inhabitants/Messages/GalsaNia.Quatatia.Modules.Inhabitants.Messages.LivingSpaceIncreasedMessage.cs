/*
 * Bus message carrying the park's new dwarf inhabitant limit after living space was raised.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inhabitants.Messages
{
	public class LivingSpaceIncreasedMessage : MessageBase
	{
		public LivingSpaceIncreasedMessage(object sender, int newValue) : base(sender)
		{
			NewValue = newValue;
		}
		
		public int NewValue { get; private set;}
	}

}
