namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Messages;
	
	// For GameEntitys it would make sense to put this in Entity library
	// but the fact that messages are global makes
	// this no good (possibility of cross-talk between implementations)

	public class GameEntityRemovedMessage : MessageBase {
		
		/// <summary>
		/// Entity is set once here; handlers see the entity being removed.
		/// </summary>
		public GameEntityRemovedMessage(object sender, GameEntity entity ) : base( sender ) {
			GameEntity = entity;
		}

		public GameEntity GameEntity {
			get;
			private set;
		}
	}
}
