/*
 * Repair template data: a price, an int durability, unlike the item's float, and a destroy flag.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    public interface IRepearableTemplate
    {
        IBasePrice RepairCost { get; }
        int Durability { get; }
        bool DestroyIfBroken { get; }
    }
}
