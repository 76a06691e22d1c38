/*
 * Base for messages about one entity; the entity is set in the constructor and cannot be
 * reassigned from outside.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Messages;
	

	public abstract class GameEntityMessage : MessageBase {

		public GameEntityMessage(object sender, GameEntity ge) : base(sender) {
			GameEntity = ge;
		}
		
		public GameEntity GameEntity {
			get;
			private set;
		}		
	}
}
