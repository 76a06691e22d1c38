/*
 * Villager professions valued 0 to 9; Default is last at 9, so an unset value reads as Gnome.
 */
namespace GalsaNia.Quatatia.Modules.Villagers
{
    public enum VillagerProfession
    {
        Gnome,
        Administrator,
        Shopkeeper,
        Builder,
        Trader,
        Repairer,
        ColorShop,
        Gambler,
        Dwarf,
        Default,
    }
}
