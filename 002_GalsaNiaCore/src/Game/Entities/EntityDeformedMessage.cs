using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// An entity's footprint changed shape. OldOccupiedCells may be a list the spatial module
    /// reuses, so a subscriber that keeps it must copy it.
    /// </summary>
    public class EntityDeformedMessage : MessageBase
    {
        private readonly GameEntity _entity;
        private readonly IEnumerable<Cell> _oldOccupiedCells;

        public EntityDeformedMessage(object sender, GameEntity entity, IEnumerable<Cell> oldOccupiedCells)
            : base(sender)
        {
            _entity = entity;
            _oldOccupiedCells = oldOccupiedCells;
        }

        public GameEntity Entity
        {
            get { return _entity; }
        }

        public IEnumerable<Cell> OldOccupiedCells
        {
            get { return _oldOccupiedCells; }
        }
    }
}
