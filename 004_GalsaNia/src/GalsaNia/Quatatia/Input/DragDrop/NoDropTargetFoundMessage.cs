using GalsaNia.Core.Messages;
using GalsaNia.Scripts.UI;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    /// <summary>
    /// A drag ended where nothing takes the dragged object. ErrorMessage is the text shown if the
    /// dragged item is thrown away as a result.
    /// </summary>
    public class NoDropTargetFoundMessage : MessageBase
    {
        public NoDropTargetFoundMessage(object sender, IDragObjectDataProvider draggedObject, string errorMessage)
            : base(sender)
        {
            DraggedObject = draggedObject;
            ErrorMessage = errorMessage;
        }

        public IDragObjectDataProvider DraggedObject { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
