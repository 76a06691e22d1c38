using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;

/// <summary>
/// Message to get the nearest cell to the dude next to a given entity. 
/// </summary>
public class GetNearestCellToDudeMessage : MessageBase
{
	public GetNearestCellToDudeMessage( object sender, GameEntity entity) : base(sender)
	{
		Entity = entity;
	}

	/// <summary>
	/// Written by the handler; stays null when nobody handles it or no reachable cell exists.
	/// </summary>
	public Cell NearestCell
	{
		get;
		set;
	}

	public GameEntity Entity
	{
		get;
		private set;
	}
}
