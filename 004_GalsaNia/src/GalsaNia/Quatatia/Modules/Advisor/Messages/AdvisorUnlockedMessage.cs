/*
 * Message published once the advisor has been unlocked; it carries only its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Advisor.Messages
{
    public class AdvisorUnlockedMessage : MessageBase
    {
        public AdvisorUnlockedMessage(object sender) : base(sender) 
        {
        }

    }
}
