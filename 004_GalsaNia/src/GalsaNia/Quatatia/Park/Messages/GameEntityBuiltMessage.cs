/*
 * Carries the built entity, which GameEntityMessage holds for it.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Game.Entities;
	

	public class GameEntityBuiltMessage : GameEntityMessage {
		 
		public GameEntityBuiltMessage(object sender, GameEntity ge ) : base( sender, ge ) {}
	}
}
