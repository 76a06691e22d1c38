/*
 * Command that carries settable level and balance providers and exposes a read-only
 * PaymentResponse.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.Payment.Requests
{
    public interface IPaymentRequest : ICommand
    {
        IUserLevelProvider UserLevel { get; set; }
        IBalanceProvider Balance { get; set; }
        PaymentResponse Response { get; }
    }
}
