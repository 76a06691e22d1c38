/*
 * Lock reasons; Unlocked is also a member, valued 3, after MinLevel, UpgradeRequired and NoHouse.
 */
namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
    public enum ShopItemLockedReason
    {
        MinLevel,
        UpgradeRequired,
        NoHouse,
        Unlocked,
    }
}
