/*
 * Base for input modes that drag an object across grid cells. Subclasses supply the start, drag,
 * cell, commit and cancel handling. This class holds the dragged object and passes highlighting
 * and border-scroll decisions on to the DragDropControle it was built with.
 */
using UnityEngine.EventSystems;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;

namespace GalsaNia.Quatatia.Input.DragDrop
{
    public abstract class DragDropInputMode : IInputMode
    {
        /// <summary>
        /// Static, so every mode instance sees the same dragged object through DraggedObject.
        /// </summary>
        protected static object _draggedObject;

        protected DragDropManager _manager;

        protected static IMessageBus _messageBus;

        protected static bool _running;

        protected DragDropControle _controle;

        public DragDropInputMode(DragDropControle controle)
        {
            _controle = controle;
        }


        public object DraggedObject
        {
            get
            {
                return _draggedObject;
            }
        }


        protected void HighlightObjects()
        {
            _controle.HighlightObjects();
        }

        /// <summary>
        /// Publishes the arrow message only while the control says highlights are shown, then
        /// clears that flag, so a second call publishes nothing until the flag is set again.
        /// </summary>
        protected void ClearArrows()
        {
            if (_controle.HighlightsShown)
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowEntityHighlightArrowsMessage(this));
                _controle.HighlightsShown = false;
            }
        }

        public abstract void Cancel();

        public abstract void Commit();

        public abstract void OnClicked(Cell cell);

        public abstract void SetCurrentCell(Cell cell);

        public abstract void SetDown(bool down, Cell cell);

        public abstract void Start();

        public abstract void OnDrag(PointerEventData eventData);
        public abstract void OnEndDrag(PointerEventData eventData);

        public virtual void OnEntitySelected(GameEntity entity)
        {
        }

        /// <summary>
        /// Every cell counts as a hot zone in drag modes.
        /// </summary>
        public bool IsHotZone(Cell cell)
        {
            return true;
        }

        public bool ShouldScrollAtBorder
        {
            get
            {
                return _controle.ShouldScrollAtBorder;
            }
        }

        /// <summary>
        /// Holding an entity down has no effect in drag modes.
        /// </summary>
        public void OnEntityHeldDown(GameEntity entity)
        {
        }
    }
}
