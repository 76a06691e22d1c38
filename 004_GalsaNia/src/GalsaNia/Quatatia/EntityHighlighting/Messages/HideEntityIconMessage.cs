using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.EntityHighlighting.Messages
{
    /// <summary>
    /// Message to hide the icon above the entity
    /// </summary>
    public class HideEntityIconMessage : MessageBase
    {
        /// <summary>
        /// Names the entity whose icon should be hidden; icons of other entities stay visible.
        /// </summary>
        public HideEntityIconMessage(object sender, GameEntity entity)
            : base(sender)
        {
            Entity = entity;
        }

        /// <summary>
        /// Entity whoes icon should be hidden
        /// </summary>
        public GameEntity Entity { get; set; }
    }
}
