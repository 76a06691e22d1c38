/*
 * Signed balance change per Currency, unlike the unsigned amounts in IBalance.
 */
namespace GalsaNia.Quatatia.Payment
{
    public interface IBalanceChange
    {
        int GetBalanceChange(Currency currency);
        void UpdateBalanceChange(Currency currency, int newAmount);
    }
}
