/*
 * DailyMapManager publishes this when the portal opens, whether by timer or at once.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages
{
    public class PortalOpenedMessage : MessageBase
    {
        public PortalOpenedMessage(object sender) : base(sender)
        {
        }
    }
}
