/*
 * Byte-sized spawn point kinds numbered implicitly 0 to 9, so inserting a member shifts every
 * later value.
 */
namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public enum SpawnPointType : byte
    {
        Player,
        Enemy,
        Npc,
        PlayerHouse,
        Building,
        Animal,
        Inhabitant,
        CombatantEnemy,
        CombatantFriend,
        PlayerMovieSpawn
    }
}
