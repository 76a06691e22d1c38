/*
 * Balance with unsigned amounts per Currency. The three IsSufficient overloads take a currency and
 * amount, a price, or a price with an unsigned quantity.
 */
namespace GalsaNia.Quatatia.Payment
{
    public interface IBalance
    {
        uint GetBalance(Currency currency);
        void UpdateBalance(Currency currency, uint newAmount);
        bool IsSufficient(Currency currency, uint amount);
        bool IsSufficient(IPrice price);
        bool IsSufficient(IPrice price, uint amount);
    }
}
