using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// An entity's anchor cell changed. OldOccupiedCells may be a list the spatial module reuses,
    /// so a subscriber that keeps it must copy it.
    /// </summary>
    public class EntityMovedMessage : MessageBase
    {
        private readonly GameEntity _entity;
        private readonly Cell _oldCell;
        private readonly Cell _newCell;
        private readonly IEnumerable<Cell> _oldOccupiedCells;

        public EntityMovedMessage(object sender, GameEntity entity, Cell oldCell, Cell newCell, IEnumerable<Cell> oldOccupiedCells)
            : base(sender)
        {
            _entity = entity;
            _oldCell = oldCell;
            _newCell = newCell;
            _oldOccupiedCells = oldOccupiedCells;
        }

        public GameEntity Entity
        {
            get { return _entity; }
        }

        public Cell OldCell
        {
            get { return _oldCell; }
        }

        public Cell NewCell
        {
            get { return _newCell; }
        }

        public IEnumerable<Cell> OldOccupiedCells
        {
            get { return _oldOccupiedCells; }
        }
    }
}
