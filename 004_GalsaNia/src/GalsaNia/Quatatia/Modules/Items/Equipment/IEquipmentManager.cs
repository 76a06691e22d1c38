/*
 * Equipment by slot. EquipSlot takes a slot directly, and RequestUnequipSlot can name a slot to
 * equip next, which defaults to null. PreventEquipment is writable, and the current and previously
 * equipped slots are readable.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Items.Equipment
{
    public interface IEquipmentManager
    {
        void EquipSlot(IInventorySlot slot);

        void RequestUnequipSlot(IInventorySlot slot, IInventorySlot slotToEquip = null);

        void EquipProductIfPossible(string productId); 

        bool PreventEquipment { get; set; }
        IInventorySlot EquippedSlot { get; }
        IInventorySlot PreviouslyEquippedSlot { get; }
    }
}
