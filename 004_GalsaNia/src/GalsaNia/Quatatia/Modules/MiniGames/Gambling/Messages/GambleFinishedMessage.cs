/*
 * Bus message with only a sender; GamblerModule reacts by marking its gambler disappeared.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages
{
    public class GambleFinishedMessage : MessageBase
    {
        public GambleFinishedMessage(object sender) : base(sender)
        {
        }
    }
}
