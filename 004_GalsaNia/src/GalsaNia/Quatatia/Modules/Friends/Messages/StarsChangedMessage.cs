/*
 * Bus event carrying a new star value as a float, set only by the constructor.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class StarsChangedMessage : MessageBase
    {
        public float Stars { get; private set; }
        public StarsChangedMessage(object sender, float stars) : base(sender)
        {
            this.Stars = stars;
        }
    }
}
