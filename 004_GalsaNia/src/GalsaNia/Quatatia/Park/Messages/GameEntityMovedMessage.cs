/*
 * Reports an entity moving from the Old cell to the New one. NewNavNode is optional and stays null
 * when not passed; all values are fixed at construction.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Game;
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Quatatia.Terrain.Navigation;
	

	public class GameEntityMovedMessage : GameEntityMessage {
		
		public readonly Cell Old;

		public readonly Cell New;
		
		public GameEntityMovedMessage(object sender, GameEntity ge, Cell old, Cell @new, NavigationNode newNavNode = null ) : base( sender, ge ) {
			Old = old;
			New = @new;
			NewNavNode = newNavNode;
		}

		public NavigationNode NewNavNode { get; private set; }
	}
}
