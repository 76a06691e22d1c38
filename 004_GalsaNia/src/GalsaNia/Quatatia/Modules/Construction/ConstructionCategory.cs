/*
 * Construction categories: Building is 0 and the rest follow implicitly, so MaterialSupplier is 6.
 */
namespace GalsaNia.Quatatia.Modules.Construction
{
    public enum ConstructionCategory
    {
        Building = 0,
        Plant,
        Enclosure,
        Decoration,
        FriendShop,
        Animal,
		MaterialSupplier,
    }
}
