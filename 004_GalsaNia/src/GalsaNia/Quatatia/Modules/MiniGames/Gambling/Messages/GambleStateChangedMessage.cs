/*
 * Bus message carrying the gamble's new state; GamblerModule uses it to decide whether the
 * gambler's dialogues may play.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages
{
    public class GambleStateChangedMessage : MessageBase
    {
        public GambleModule.GambleState State { get; private set; }
        public GambleStateChangedMessage(object sender, GambleModule.GambleState state) : base(sender)
        {
            State = state;
        }
    }
}
