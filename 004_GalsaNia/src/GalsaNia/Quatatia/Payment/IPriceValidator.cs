/*
 * Price validator covering the maximum buy amount, a sufficiency check that returns
 * PaymentFailure, Pay returning an untyped object, and an alert built as a ShowPopupMessage.
 */
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Payment
{
    public interface IPriceValidator
    {
        int GetMaxPossibleBuyAmount(IBasePrice price);

        PaymentFailure HasSufficientBalance(IBasePrice price, uint amount);

        object Pay(IBasePrice price, uint amount);
        ShowPopupMessage ShowInsufficientAlert(IBasePrice price, uint amount, PaymentFailure failure);
    }
}
