using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    /// <summary>
    /// A tool the player owns: its remaining durability and the user product it belongs to.
    /// </summary>
    public interface ITool : IRepearable, IUserProductExtension, IExtensionData
    {
    }
}
