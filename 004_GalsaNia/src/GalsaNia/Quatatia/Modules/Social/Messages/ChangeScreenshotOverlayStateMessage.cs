/*
 * Bus message asking the screenshot overlay to show or hide. On show it also carries the receiver
 * that gets the captured image and the shutter callback.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Social.Messages
{
    public class ChangeScreenshotOverlayStateMessage : MessageBase
    {
        public OverlayState State { get; private set; }
        public IScreenshotReciver Receiver { get; private set; }

        public ChangeScreenshotOverlayStateMessage(object sender, OverlayState state, IScreenshotReciver receiver = null) : base(sender)
        {
            State = state;
            Receiver = receiver;
        }
    }
}
