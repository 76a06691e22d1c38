/*
 * Bus message marking a finished push, with a flag saying whether the object may be pushed again.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages
{
    public class PushFinishedMessage : MessageBase
    {
        public bool MayPushFurther { get; private set; }

        public PushFinishedMessage(object sender, bool mayPushFurther) : base(sender)
        {
            MayPushFurther = mayPushFurther;
        }
    }
}
