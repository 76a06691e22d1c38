/*
 * Bus message naming the clicked game entity. EntityInteractionModule publishes it for real
 * clicks, not for collisions.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Interaction
{
	public class GameEntityClickedMessage : MessageBase
	{
		public GameEntityClickedMessage (object sender, GameEntity entity) : base (sender)
		{
			Entity = entity;
		}

		public GameEntity Entity
		{
			get;
			private set;
		}
	}
}
