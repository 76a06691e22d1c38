/*
 * One product and an int quantity within a conversion, with a back reference to that
 * IProductConversion.
 */
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public interface IProductConversionEntry
    {
        IProductTemplate Product { get; }

        IProductConversion ProductConversion { get; }

        int Quantity { get; }
    }
}
