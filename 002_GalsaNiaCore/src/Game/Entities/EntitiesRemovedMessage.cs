using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// Published by EntityManager before the entities are removed, while they are still attached
    /// and not yet disposed.
    /// </summary>
    public class EntitiesRemovedMessage : MessageBase
    {
        private readonly IEnumerable<GameEntity> _entities;

        public EntitiesRemovedMessage(object sender, IEnumerable<GameEntity> entities)
            : base(sender)
        {
            _entities = entities;
        }

        public IEnumerable<GameEntity> Entities
        {
            get { return _entities; }
        }
    }
}
