/*
 * Settable integer amount paired with a Currency.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public interface IBalanceAction
    {
        int Amount { get; set; }
        Currency Currency { get; set; }
    }
}
