/*
 * Moves an already placed entity by its cell and rotation while the mode runs. Each move or
 * rotation republishes the invalid and valid cell highlights and enables the confirm button only
 * when no cell is invalid. The starting cell and rotation are captured once at construction.
 * Cancel restores them, and so does a commit while cells are still invalid. CleanUp clears both
 * highlights by publishing empty cell sets.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Construction
{
    /// <summary>
    /// Moves and rotates a placed park object under the placement buttons: the object follows the
    /// cell under the pointer, confirm sends its new place to the server, cancel puts it back.
    /// </summary>
    public class MoveConstructionMode : InputMode, IPlacementInputMode, IRotationInputMode, ICommittableInputMode
    {
        private readonly GameEntity _entity;
        private readonly IPlacableModule _placableModule;
        private readonly Cell _startCell;
        private readonly float _startRotation;
        private readonly IMessageBus _messageBus;
        private PlacementButtonProvider _buttonProvider;

        public MoveConstructionMode(GameEntity entity)
        {
            _entity = entity;
            _placableModule = entity.GetModule<IPlacableModule>();
            // Captured before any move, because CancelInternal returns the entity here; the mode
            // must be built while the entity still stands at its original place.
            _startCell = entity.Spatial.Cell;
            _startRotation = entity.Spatial.Rotation;
            _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

        public PlacementButtonProvider ButtonProvider
        {
            set
            {
                _buttonProvider = value;
                // Renews right away so the newly attached confirm button reflects the current
                // placement instead of keeping its previous state.
                RenewInvalidCells();
            }
        }

        public IEnumerable<Cell> OccupiedCells
        {
            get { return _entity.Spatial.OccupiedCells; }
        }

        public override bool ShouldScrollAtBorder
        {
            get { return true; }
        }

        public override void Start()
        {
            RenewInvalidCells();
        }

        protected override void OnCurrentCellSet(Cell cell, bool changed)
        {
            // A null cell or an unchanged cell leaves the entity where it last stood, and no move
            // message is published.
            if (cell != null && changed)
            {
                // Read before MoveTo so that the message carries both the previous cell and the
                // new one.
                var old = _entity.Spatial.Cell;
                _entity.Spatial.MoveTo(cell);
                _messageBus.Publish(new GameEntityMovedMessage(this, _entity, old, cell));
                RenewInvalidCells();
            }
        }

        public void Rotate(float degree)
        {
            _entity.Spatial.Rotation += degree;
            RenewInvalidCells();
        }

        public void Flip()
        {
            // A positive rotation is undone by adding its negative, and any other rotation gets 90
            // added: 90 goes to 0, 0 goes to 90, and -90 also goes to 0.
            Rotate(_entity.Spatial.Rotation > 0 ? -_entity.Spatial.Rotation : 90f);
        }

        /// <summary>
        /// A place with invalid cells is not taken: the object goes back to where it stood.
        /// </summary>
        protected override void CommitInternal()
        {
            IEnumerable<NotPlacableReason> reasons;
            // Checked again at commit time, so a placement that turned invalid is never committed
            // and the entity goes back to its start.
            if (_placableModule.GetInvalidCells(out reasons).Any())
            {
                CancelInternal();
                return;
            }
            _placableModule.PlacementCommit();
            _entity.GetModule<ParkObjectDataProvider>().CommitUpdate();
        }

        protected override void CancelInternal()
        {
            _entity.Spatial.MoveTo(_startCell);
            _entity.Spatial.Rotation = _startRotation;
        }

        protected override void CleanUp()
        {
            _messageBus.Publish(new ShowInvalidCellsMessage(this, Enumerable.Empty<Cell>()));
            _messageBus.Publish(new ShowValidCellsMessage(this, Enumerable.Empty<Cell>()));
        }

        private void RenewInvalidCells()
        {
            IEnumerable<NotPlacableReason> reasons;
            // Materialised once because the list is used three times: for the invalid highlight,
            // for the Except, and for the confirm check.
            var invalidCells = _placableModule.GetInvalidCells(out reasons).ToList();
            _messageBus.Publish(new ShowInvalidCellsMessage(this, invalidCells));
            _messageBus.Publish(new ShowValidCellsMessage(this, OccupiedCells.Except(invalidCells)));
            // Before a provider is set only the highlights are published; the ButtonProvider
            // setter renews the button state once a provider arrives.
            if (_buttonProvider != null)
            {
                _buttonProvider.ConfirmEnabled = !invalidCells.Any();
            }
        }
    }
}
