/*
 * Payment failure kinds; None is 0, so an unset value reads as None.
 */
namespace GalsaNia.Quatatia.Payment.Requests
{
    public enum PaymentFailure
    {
        None,
        Level,
        Balance,
        BalancePremium,
        Invalid,
        NoPriceSelected,
        Connection,
        MissingProducts
    }
}
