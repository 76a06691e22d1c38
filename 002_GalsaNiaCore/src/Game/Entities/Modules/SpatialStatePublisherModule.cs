/*
 * Forwards an entity's spatial notifications to the message bus as EntityMovedMessage,
 * EntityRotatedMessage and EntityDeformedMessage, with this module as sender and Owner as the
 * entity. Owner has to be set before any notice arrives, since it is copied into each message. The
 * rotation message carries no cell list.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// Publishes spatial changes to the messaging system
    /// since it's separate module, the others doesn't care
    /// </summary>
    public class SpatialStatePublisherModule : IGameEntityModule, ISpatialStateListener
    {
        public static int InstanceCount;

        public SpatialStatePublisherModule(IMessageBus messageBus)
        {
            _messageBus = messageBus;
            InstanceCount++;
        }

        ~SpatialStatePublisherModule()
        {
            InstanceCount--;
        }

        #region implementation of ISpatialStateListener

        public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
        {
            _messageBus.Publish(new EntityMovedMessage(this, _owner, old, @new, oldOccupiedCells));
        }

        public void OnSpatialRotated(IEnumerable<Cell> oldOccupiedCells)
        {
            _messageBus.Publish(new EntityRotatedMessage(this, _owner));
        }

        public void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
        {
            _messageBus.Publish(new EntityDeformedMessage(this, _owner, oldOccupiedCells));
        }

        #endregion

        #region implementation of IGameEntityModule
        private GameEntity _owner;
        private readonly IMessageBus _messageBus;

        public GameEntity Owner { get{return _owner;} set{_owner = value;} }
        #endregion
    }
}
