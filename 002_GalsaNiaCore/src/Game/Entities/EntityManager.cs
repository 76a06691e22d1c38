/*
 * Adds message publishing to SilentEntityManager: additions are announced after the base class
 * registers the entities, and removals are announced before it detaches and disposes them, so
 * removal listeners still see live entities. The input is turned into an array at most once, so
 * the message and the base call get the same items.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
namespace GalsaNia.Core.Game.Entities
{
    public class EntityManager : SilentEntityManager
    {

        private readonly IMessageBus _messageBus;

        public EntityManager(IMessageBus messageBus) : base(messageBus)
        {
            _messageBus = messageBus;
        }


        public override void AddEntities(IEnumerable<GameEntity> entities, string layer = LAYER_GAME_OBJECT)
        {
            var realEntities = entities is GameEntity[] ? (entities as GameEntity[]) : entities.ToArray();

            base.AddEntities(realEntities, layer);
            _messageBus.Publish(new EntitiesAddedMessage(this, realEntities, layer));
        }

        public override void RemoveEntities(IEnumerable<GameEntity> entities)
        {
            var realEntities = entities is GameEntity[] ? (entities as GameEntity[]) : entities.ToArray();

            _messageBus.Publish(new EntitiesRemovedMessage(this, realEntities));
            base.RemoveEntities(realEntities);
        }
    }
}
