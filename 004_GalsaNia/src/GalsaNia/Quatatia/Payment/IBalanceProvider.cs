/*
 * Payment hub holding an IBalance, with IPriceValidator instances registered and deregistered per
 * PriceType. Its buy-amount, sufficiency, pay and alert methods match the validator's own
 * signatures, and paying returns an untyped object.
 */
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Payment
{
    public interface IBalanceProvider
    {
        IBalance Balance { get; set; }
        void UpdateBalance(IBalanceChange change);

        void RegisterValidator(IPriceValidator validator, PriceType type);
        void DeregisterValidator(IPriceValidator validator, PriceType type);
        int GetMaxPossibleBuyAmount(IBasePrice price);
        PaymentFailure HasSufficientBalance(IBasePrice price, uint amount);
        object PayPrice(IBasePrice price, uint amount);

        ShowPopupMessage ShowInsufficientAlert(IBasePrice price, uint amount, PaymentFailure failure);
    }
}
