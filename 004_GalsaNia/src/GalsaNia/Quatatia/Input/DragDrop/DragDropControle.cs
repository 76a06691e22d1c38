using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Scripts.UI;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    /// <summary>
    /// Rules of one drag: which object is dragged, whether the view scrolls while the pointer is at
    /// the screen border, and which entities are marked as drop targets.
    /// </summary>
    public class DragDropControle
    {
        private readonly object _draggedObject;
        private bool _shouldScrollAtBorder = true;

        /// <param name="draggedObject">The dragged object, usually the IDragObjectDataProvider the
        /// drag started from.</param>
        public DragDropControle(object draggedObject)
        {
            _draggedObject = draggedObject;
        }

        /// <summary>
        /// The object the drop targets are asked about: the provider's DragSource, or the dragged
        /// object itself when it is no provider.
        /// </summary>
        private object DragSource
        {
            get
            {
                var provider = _draggedObject as IDragObjectDataProvider;
                return provider != null ? provider.DragSource : _draggedObject;
            }
        }

        public bool ShouldScrollAtBorder
        {
            get { return _shouldScrollAtBorder; }
            set { _shouldScrollAtBorder = value; }
        }

        /// <summary>
        /// True while arrows mark the drop targets; the input mode clears them and resets the flag.
        /// </summary>
        public bool HighlightsShown { get; set; }

        /// <summary>
        /// Marks every entity of the current park that has a drag target module accepting the
        /// dragged object.
        /// </summary>
        public virtual void HighlightObjects()
        {
            var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            if (instanceManager == null || instanceManager.Current == null)
            {
                return;
            }

            var source = DragSource;
            var targets = instanceManager.Current.EntityManager.GetEntities()
                .Where(e => e.GetModules<IDragTargetEntityModule>().Any(m => m.MayDrop(source)))
                .ToList();

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowEntityHighlightArrowsMessage(this, targets, null, null));
            HighlightsShown = true;
        }
    }
}
