/*
 * Bus message carrying only its sender, announcing that gamble data changed.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages
{
    public class GambleDataChangedEvent : MessageBase
    {
        public GambleDataChangedEvent(object sender) 
            : base(sender)
        {
        }
    }
}
