/*
 * Trader item whose Amount is settable and can also be adjusted through ChangeAmount by a signed
 * int, with a read-only IPrice.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public interface ITraderItem
    {
        string ProductId { get; set; }
        int Amount { get; set; }
        IProductTemplate ProductTemplate { get; set; }
        IPrice Price { get; }

        void ChangeAmount(int changeAmount);
    }
}
