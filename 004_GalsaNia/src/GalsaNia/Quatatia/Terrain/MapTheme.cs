/*
 * Map visual themes with explicit values 0 and 1, which stay the same if the members are
 * reordered.
 */
namespace GalsaNia.Quatatia.Terrain
{
    public enum MapTheme
    {
        Wood = 0,
        Dungeon = 1
    }
}
