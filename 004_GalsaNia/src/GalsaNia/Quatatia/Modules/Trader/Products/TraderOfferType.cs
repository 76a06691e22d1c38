/*
 * Offer types; None is 0, so an unset value reads as None.
 */
namespace GalsaNia.Quatatia.Modules.Trader.Products
{
    public enum TraderOfferType
    {
        None,
        Default,
        Repeating
    }
}
