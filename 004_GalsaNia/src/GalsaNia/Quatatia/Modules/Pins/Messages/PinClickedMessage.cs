/*
 * Message that carries the type string of a clicked pin; PinUIRenderManager publishes it after the
 * owning provider has handled the click.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Pins.Messages {
    public class PinClickedMessage : MessageBase {
        public PinClickedMessage(object sender, string pinType) : base(sender) {
            PinType = pinType;
        }

        public string PinType { get; set; }
    }
}
