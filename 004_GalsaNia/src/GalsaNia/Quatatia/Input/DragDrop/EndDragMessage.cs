/*
 * A bus message that carries nothing beyond its sender.
 */
namespace GalsaNia.Quatatia.Input.DragDrop {
    using GalsaNia.Core.Messages;

    public class EndDragMessage : MessageBase {
        public EndDragMessage(object sender) : base(sender) {
        }
    }
}
