/*
 * Announces that a pin provider is gone. The sender itself becomes Provider, which is null when
 * the sender does not implement IPinProvider.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Pins.Scripts;

namespace GalsaNia.Quatatia.Modules.Pins.Messages {
    public class PinProviderRemovedMessage : MessageBase {
        public PinProviderRemovedMessage(object sender) : base(sender) {
            Provider = sender as IPinProvider;
        }

        public IPinProvider Provider { get; set; }
    }
}
