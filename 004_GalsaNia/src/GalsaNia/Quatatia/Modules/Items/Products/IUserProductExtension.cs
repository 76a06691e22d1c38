/*
 * Extension data with a settable back reference to its IUserProduct.
 */
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public interface IUserProductExtension : IExtensionData
    {
        IUserProduct UserProduct { get; set; }
    }
}
