/*
 * Bus message carrying a new dwarf inhabitant count. InhabitantLimitReachedCondition refreshes its
 * progress on each one.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Inhabitants.Messages
{
    public class InhabitantAmountChangedMessage : MessageBase
    {
        public InhabitantAmountChangedMessage(object sender, int newValue) : base(sender)
        {
            NewValue = newValue;
        }
        
        public int NewValue { get; private set;}
    }

}
