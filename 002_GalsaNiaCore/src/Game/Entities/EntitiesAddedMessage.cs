using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// Published by EntityManager once the entities are registered; Layer is the layer the caller
    /// named for them.
    /// </summary>
    public class EntitiesAddedMessage : MessageBase
    {
        private readonly IEnumerable<GameEntity> _entities;
        private readonly string _layer;

        public EntitiesAddedMessage(object sender, IEnumerable<GameEntity> entities, string layer)
            : base(sender)
        {
            _entities = entities;
            _layer = layer;
        }

        public IEnumerable<GameEntity> Entities
        {
            get { return _entities; }
        }

        public string Layer
        {
            get { return _layer; }
        }
    }
}
