/*
 * Carries an entity and its new fleeing flag over the message bus. Both values are set only by the
 * constructor, and FleeingBehaviour publishes one of these messages whenever the flag flips.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours.Messages
{
    public class EntityFleeingChangedMessage : MessageBase
    {
        public EntityFleeingChangedMessage(object sender, GameEntity entity, bool fleeing) : base(sender)
        {
            Entity = entity;
            Fleeing = fleeing;
        }

        public GameEntity Entity
        {
            get;
            private set;
        }

        public bool Fleeing
        {
            get;
            private set;
        }

     }
}
