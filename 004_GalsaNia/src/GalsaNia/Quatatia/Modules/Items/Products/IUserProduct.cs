/*
 * A user's product: a settable Count, a read-only ProductId and template, plus extension data.
 */
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public interface IUserProduct : IExtensionDataProvider
    {
        int Count { get; set; }

        string ProductId { get; }

        IProductTemplate ProductTemplate { get; }
    }
}
