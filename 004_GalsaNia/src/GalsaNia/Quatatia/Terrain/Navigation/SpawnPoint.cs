/*
 * Plain data for one spawn point: a name, a type and an identifier.
 */
namespace GalsaNia.Quatatia.Terrain.Navigation
{
	public class SpawnPoint
	{
		public string SpawnPointName;

		public SpawnPointType Type;

		public string Identifier;
	}
}
