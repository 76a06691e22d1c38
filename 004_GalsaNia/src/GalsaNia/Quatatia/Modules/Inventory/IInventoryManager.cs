/*
 * Inventory contract. Slots are read from Inventory, filled with AddItemToSlot, drained with
 * RemoveFromSlot, and moved or discarded. Fitting queries take a product and an amount and return
 * InventorySlotUpdateInfo sequences. Extension providers add slots through
 * RegisterInventoryExtension and DeRegisterInventoryExtension.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    public interface IInventoryManager
    {
        bool IsInitialized { get; }
        IInventory Inventory { get; }
        void MoveItem(IInventorySlot slot1, IInventorySlot slot2);
        bool RemoveFromSlot(IInventorySlot slot, int amount);
        /// <summary>
        /// token defaults to null, so callers can add plain items without per-item JSON.
        /// </summary>
        void AddItemToSlot(IInventorySlot slot, string productId, int amount, JObject token = null);
        int GetProductCount(string productId);

        int GetMaxSpace(IProductTemplate product);
        void IncreaseInventory(int amount, MoveItemCommand.SlotType slotType);
        /// <summary>
        /// includeExtensions defaults to false here but true in GetSlotsForProduct, so bare calls
        /// to the two methods see different slot sets once providers are registered.
        /// </summary>
        IEnumerable<IInventorySlot> GetAllSlots(bool includeExtensions = false);
        IEnumerable<InventorySlotUpdateInfo> GetAllFittingSlots(ProductToAdd productCount);
        /// <summary>
        /// Besides the stacks, the out parameter sparecount returns a second int. blacklist
        /// defaults to null and holds MongoIds, the same type as IInventorySlot.Id.
        /// </summary>
        IEnumerable<InventorySlotUpdateInfo> GetFittingStacks(ProductToAdd product, out int sparecount, IEnumerable<MongoId> blacklist = null);
        IEnumerable<InventorySlotUpdateInfo> GetFittingSlots(IProductTemplate product, int amount, IEnumerable<MongoId> blacklist = null);
        /// <summary>
        /// This overload takes several ProductToAdd entries at once; alwaysReturnFittingSlots
        /// defaults to false.
        /// </summary>
        IEnumerable<InventorySlotUpdateInfo> GetFittingSlots(IEnumerable<ProductToAdd> products, bool alwaysReturnFittingSlots = false);
        IInventorySlot GetSlotForProduct(string productId);
        IEnumerable<IInventorySlot> GetSlotsForProduct(string productId, bool includeExtensions = true);

        void DiscardItemInSlot(IInventorySlot slot, string content);

        void RegisterInventoryExtension(IInventoryExtensionProvider provider);

        void DeRegisterInventoryExtension(IInventoryExtensionProvider provider);
    }
}
