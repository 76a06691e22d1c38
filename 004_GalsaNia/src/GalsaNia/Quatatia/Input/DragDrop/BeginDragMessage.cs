using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    /// <summary>
    /// Begin drag message. Message for beginning dragging.
    /// </summary>
    public class BeginDragMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BeginDragMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public BeginDragMessage(object sender) : base(sender)
        {
        }
    }
}
