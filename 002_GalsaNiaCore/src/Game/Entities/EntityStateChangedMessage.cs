using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// An entity's render state changed; renderers rebuild its visuals.
    /// </summary>
    public class EntityStateChangedMessage : MessageBase
    {
        private readonly GameEntity _entity;

        public EntityStateChangedMessage(object sender, GameEntity entity)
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
