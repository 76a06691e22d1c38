using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// An entity's footprint was turned; read the new cells from its Spatial module.
    /// </summary>
    public class EntityRotatedMessage : MessageBase
    {
        private readonly GameEntity _entity;

        public EntityRotatedMessage(object sender, GameEntity entity)
            : base(sender)
        {
            _entity = entity;
        }

        public GameEntity Entity
        {
            get { return _entity; }
        }
    }
}
