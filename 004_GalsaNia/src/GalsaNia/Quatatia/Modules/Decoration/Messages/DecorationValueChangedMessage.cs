/*
 * Bus message carrying a decoration total, set once in the constructor and read-only afterwards.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Decoration.Messages {
    public class DecorationValueChangedMessage : MessageBase {

        public float NewValue { get; private set; }

        public DecorationValueChangedMessage(object sender, float newValue) : base(sender) {
            NewValue = newValue;
        }
    }
}
