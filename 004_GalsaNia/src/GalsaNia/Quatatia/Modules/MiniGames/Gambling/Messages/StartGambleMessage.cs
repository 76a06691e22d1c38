/*
 * Bus message with only a sender; GamblerModule suppresses the gambler's dialogues on receiving
 * it.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages
{
    public class StartGambleMessage : MessageBase
    {
        public StartGambleMessage(object sender)
            : base(sender)
        {
        }
    }
}
