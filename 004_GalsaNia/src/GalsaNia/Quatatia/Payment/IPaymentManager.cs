/*
 * Payment service that looks up buy options by string identifier, executes an IPaymentRequest and
 * checks the balance for a price and an unsigned amount.
 */
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Payment
{
    public interface IPaymentManager
    {
        bool HasBuyOption(string identifier);
        IPrice GetBuyOption(string identifier);
        void ExecuteRequest(IPaymentRequest request);
        PaymentFailure HasSufficientBalance(IBasePrice price, uint amount);
    }
}
