/*
 * Currency price built on IBasePrice, with a settable Currency, Clone, and SetPrice taking a
 * signed int and returning an IPrice.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.ToolTips;

namespace GalsaNia.Quatatia.Payment
{
    public interface IPrice : IBasePrice
    {
        Currency Currency { get; set; }
        string GetCurrencyLocaKey();
        IPrice Clone();
        IPrice SetPrice(int price);
    }
}
