/*
 * DailyMapManager publishes this after it closes the portal.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages
{
    public class PortalClosedMessage : MessageBase
    {
        public PortalClosedMessage(object sender) : base(sender)
        {
        }
    }
}
