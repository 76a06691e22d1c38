/*
 * Records one placement step for the tile solver: a tile and the open-end connector it is attached
 * to.
 */
namespace GalsaNia.LevelGenerator.Solver
{
	public class TileSolution
	{
		public Tile Tile{ get; private set;}

		public Tile.Connector Target{ get; private set;}

		public TileSolution (Tile tile, Tile.Connector target)
		{
			this.Tile = tile;
			this.Target = target;
		}
	}
}
