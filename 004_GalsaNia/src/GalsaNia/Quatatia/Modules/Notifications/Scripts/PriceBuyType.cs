/*
 * Buy = 0, the default, and Sell = 1.
 */
namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
    public enum PriceBuyType
    {
        Buy,
        Sell
    }
}
