/*
 * Three catch rarity tiers, Common through Rare, with implicit values 0 to 2.
 */
namespace GalsaNia.Quatatia.Modules.Fishing
{
    public enum CatchableRarity
    {
        Common,
        Uncommon,
        Rare
    }
}
