/*
 * Serializable plain integer x, y, z triple.
 */
namespace GalsaNia.Quatatia.Modules.Villagers
{
	[System.Serializable]
	public class Position
	{
		public int x;
		public int y;
		public int z;
	}
}
