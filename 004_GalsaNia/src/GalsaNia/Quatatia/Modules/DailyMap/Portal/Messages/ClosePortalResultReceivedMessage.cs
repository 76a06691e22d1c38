/*
 * Carries the server's close portal result, published by ClosePortalCommand once the response has
 * been read.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands;

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages
{
    public class ClosePortalResultReceivedMessage : MessageBase
    {
        public ClosePortalResultReceivedMessage(object sender, ClosePortalResult result) : base(sender)
        {
            Result = result;
        }

        public ClosePortalResult Result { get; private set; }
    }
}
