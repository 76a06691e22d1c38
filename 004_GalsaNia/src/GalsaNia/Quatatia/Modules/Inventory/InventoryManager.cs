/*
 * Holds the player's inventory, which arrives in a user-data message, and the bag sub-inventories
 * inside it. It answers where products fit, how many are held and which slots hold them, and it
 * applies adds, removals, moves and discards. Placement searches only collect
 * InventorySlotUpdateInfo records and apply nothing: they first top up stacks of the same product,
 * then fill empty unlocked slots, then go into bags whose restrictions accept the product. The
 * product manager calls back into it to build bag data, and the balance provider uses it to check
 * and deduct product prices. The inventory must be received before InitializeSelf runs, and
 * changes are announced on the bus.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Follower.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using Newtonsoft.Json.Linq;
using System;
using GalsaNia.Quatatia.Modules.Combat.Equipment;

namespace GalsaNia.Quatatia.Modules.Inventory
{
    /// <summary>
    /// An inventory manager allows the creation and manipulation of user inventories. It also initates the creation
    /// of user products for existing inventory items.
    /// </summary>
    public class InventoryManager : Core.Application.InitializableService, IInventoryManager,
        IProductTemplateExtender, IPriceValidator
    {
        /// <summary>
        /// Set only by OnUserReceived and null until that message arrives, so InitializeSelf and
        /// every slot query depend on the user data having been received first.
        /// </summary>
        private VOInventory _inventory;
        private IProductManager _productManager;
        /// <summary>
        /// Looked up from the service locator in InitializeSelf rather than injected, so
        /// RemoveFromSlot and MoveItem need initialization to have run before they are called.
        /// </summary>
        private IEquipmentManager _equipmentManager;
        private IBalanceProvider _balanceProvider;

        /// <summary>
        /// Filled through RegisterInventoryExtension, which ignores duplicates. Slots from these
        /// providers join a search only when includeExtensions is true, but Pay always includes
        /// them.
        /// </summary>
        private List<IInventoryExtensionProvider> _inventoryExtensions;

        public IInventory Inventory
        {
            get { return _inventory; }
        }

        //-----------------------------------------------------------------
        public InventoryManager(IMessageBus bus, IProductManager productManager, IBalanceProvider balanceProvider) :
            base(bus)
        {
            _productManager = productManager;
            // Registering as product info handler lets the product manager call back into the
            // GetExtensionData overloads below, which build bag templates and sub-inventory data.
            _productManager.RegisterProductInfoHandler(this);
            _balanceProvider = balanceProvider;
            _inventoryExtensions = new List<IInventoryExtensionProvider>();
            // Subscribed directly rather than through AddSubscribtionForCleanup, so this handler
            // is not part of the cleanup list that the drop handler joins.
            bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
        }

        //-----------------------------------------------------------------
        protected override void DeInitializeSelf()
        {
            // Undoes the RegisterValidator call in InitializeSelf, so product-type prices are no
            // longer checked against this inventory.
            _balanceProvider.DeregisterValidator(this, PriceType.Product);
        }

        //-----------------------------------------------------------------
        protected override void InitializeSelf()
        {
            // init all the products we found in the inventory
            Array.ForEach(_inventory.Slots, s => { _productManager.InitUserProduct(s.Item); });

            // Kept in the cleanup list so the drop handler is removed again on deinitialization.
            AddSubscribtionForCleanup(_bus.Subscribe<NoDropTargetFoundMessage>(OnNoDropTargetFound));

            _equipmentManager = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IEquipmentManager>();

            // From here on the balance provider routes product-type prices to
            // HasSufficientBalance, Pay and the other validator methods below.
            _balanceProvider.RegisterValidator(this, PriceType.Product);

            //sanitize warehouse
            (_productManager as ProductManager).CheckWarehouse();

            // The flag is set before the change message goes out, so listeners that react to it
            // already see the service as initialized.
            IsInitializedSelf = true;
            _bus.Publish(new InventoryChangedMessage(this, _inventory));
        }

        public override int PriorityNum
        {
            // Derived from the product manager's priority, so the two services always stay exactly
            // one step apart whatever the product manager reports.
            get { return _productManager.PriorityNum + 1;  }
        }

        //-----------------------------------------------------------------
        public IEnumerable<IInventorySlot> GetAllSlots(bool includeExtensions = false)
        {
            // The list holds the top-level slots first, then the slots of every bag held in a
            // top-level slot. Only one level is flattened, so bags stored inside a bag are not
            // expanded. Example: 10 main slots and two bags of 6 slots give 22 entries.
            var retValue = new List<IInventorySlot>();
            retValue.AddRange(Inventory.Slots);
            retValue.AddRange(Inventory.Slots
                .Where(e => e.Item != null && e.Item.GetExtensionData<SubInventoryProductData>() != null)
                .SelectMany(e => e.Item.GetExtensionData<SubInventoryProductData>().SubInventory.Slots));
            
            // Extension slots are appended last, after main and bag slots.
            if (includeExtensions)
            {
                foreach (var iep in _inventoryExtensions)
                {
                    retValue.AddRange(iep.GetSlots());
                }
            }

            return retValue;
        }

        /// <summary>
        /// Runs only the empty-slot pass, and each slot gets the full requested count with no
        /// blacklist. The result therefore lists every empty, unlocked slot that has room, each
        /// with min(space, count), and does not split the count across slots. Example: count 5 and
        /// three empty slots give three entries of 5.
        /// </summary>
        public IEnumerable<InventorySlotUpdateInfo> GetAllFittingSlots(ProductToAdd productCount)
        {
            var slots = GetAllSlots();
            var foundSlots = new List<InventorySlotUpdateInfo>();
            foreach (var s in slots)
            {
                if (s.Item == null || (s.Item != null && !s.Item.HasExtensionData<SubInventoryProductData>()))
                {
                    TryAddToSlot(productCount, s, productCount.Count, true, foundSlots);
                }
            }
            return foundSlots;
        }

        public void ClearBaseInventory()
        {
            // Bag contents are removed in a first pass and top-level slots in a second.
            // GetAllSlots is called again for the second pass, and if a bag were removed first,
            // its sub-slots would drop out of that listing and their contents would never go
            // through the remove command. Extension slots are never touched.
            foreach (var s in GetAllSlots())
            {
                if (s.Inventory is VOSubInventory && s.Item != null)
                {
                    var command = new RemoveFromInventoryCommand(s, this, s.Item.Count);
                    command.Execute();
                }
            }
            foreach (var s in GetAllSlots())
            {
                if (! (s.Inventory is VOSubInventory) && s.Item != null)
                {
                    var command = new RemoveFromInventoryCommand(s, this, s.Item.Count);
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Adds a full MaxStack for each empty slot and the remaining room for each stack of the
        /// same product. An empty bag slot counts only when its bag accepts the product. Example:
        /// MaxStack 20, two empty main slots and one slot holding 15 give 20 + 20 + 5 = 45.
        /// </summary>
        public int GetMaxSpace(IProductTemplate product)
        {
            int freeSpace = 0;

            var allSlots = GetAllSlots();
            foreach (var slot in allSlots)
            {
                if (slot.Item == null)
                {
                    if (slot.Inventory is VOSubInventory)
                    {
                        var inv = slot.Inventory as VOSubInventory;
                        if (inv.MayInsert(product, 1))
                        {
                            freeSpace += product.MaxStack;
                        }
                    } else
                    {
                        freeSpace += product.MaxStack;
                    }
                }
                else if (slot.Item != null && slot.Item.ProductId == product.Id)
                {
                    freeSpace += product.MaxStack - slot.Item.Count;
                }
            }

            return freeSpace;
        }

        /// <summary>
        /// Acts only for the warehouse slot type and does nothing for any other type. It appends
        /// amount new empty slots with fresh ids, publishes the change, and then sends only the new
        /// slots to UpdateWarehouseSlotsCommand.
        /// </summary>
        public void IncreaseInventory(int amount, MoveItemCommand.SlotType slotType)
        {
            if (slotType == MoveItemCommand.SlotType.Warehouse)
            {
                var inv = _productManager.GetWarehouse() as VOWarehouse;

                // A warehouse without a slots array starts from an empty list instead of failing.
                var slots = inv.Slots != null ? inv.Slots.ToList() : new List<VOInventorySlot>();
                var newSlots = new List<VOInventorySlot>();

                for (int i = 0; i < amount; i++)
                {
                    // The empty Categories array makes SlotSupportsCategories accept any product
                    // in these slots.
                    var slot = new VOInventorySlot() { Id = MongoId.CreateNew(), Categories = new ProductCategory[] { }};
                    newSlots.Add(slot);
                    slots.Add(slot);
                }

                // Arrays cannot grow, so the whole Slots array is replaced with the extended copy.
                inv.Slots = slots.ToArray();

                InventoryChangedMessage invMsg = new InventoryChangedMessage(this, inv);
                _bus.Publish(invMsg);

                var createSlotCommand = new UpdateWarehouseSlotsCommand(newSlots);
                createSlotCommand.Execute();
            }
        }

        //-----------------------------------------------------------------
        public IEnumerable<InventorySlotUpdateInfo> GetFittingSlots(IProductTemplate product, int amount, IEnumerable<MongoId> blacklist = null)
        {
            // All or nothing: the stacking pass runs first, then the empty pass with the rest, and
            // if anything is still left over an empty list is returned. Example: amount 30 and a
            // stack with room for 5 take 5, then empty slots take the remaining 25, e.g. 20 and 5
            // when each empty slot has room for 20.
            ProductToAdd p = new ProductToAdd() { Count = amount, Product = product, ProductId = product.Id};

            var foundSlots = new List<InventorySlotUpdateInfo>();

            // Each pass gets its own copy of the blacklist, so the caller's collection is never
            // changed. A null blacklist means no slot is excluded and chosen slots are not
            // recorded.
            int remainingToAdd = FindFittingSlots(p, Inventory.Slots, amount, false, foundSlots, blacklist == null ? null : blacklist.ToList());
            if (remainingToAdd > 0)
            {
                remainingToAdd = FindFittingSlots(p, Inventory.Slots, remainingToAdd, true, foundSlots, blacklist == null ? null : blacklist.ToList());
            }
            if (remainingToAdd > 0)
            {
                return new List<InventorySlotUpdateInfo>();
            }
            return foundSlots;
        }

        /// <summary>
        /// Runs only the stacking pass and keeps partial results. The amount that found no stack
        /// comes back in sparecount, and the caller decides what to do with it.
        /// </summary>
        public IEnumerable<InventorySlotUpdateInfo> GetFittingStacks(ProductToAdd product, out int sparecount, IEnumerable<MongoId> blacklist = null)
        {
            var foundSlots = new List<InventorySlotUpdateInfo>();
            sparecount = FindFittingSlots(product, Inventory.Slots, product.Count, false, foundSlots, blacklist == null ? null : blacklist.ToList());
            return foundSlots;
        }

        public IEnumerable<InventorySlotUpdateInfo> GetFittingSlots(
            IEnumerable<ProductToAdd> products, bool alwaysReturnFittingSlots = false)
        {
            var returnValue = new List<InventorySlotUpdateInfo>();
            // One blacklist is shared across all products, so a slot chosen for one product, even
            // a stack of the same id, is never offered again for a later product in the same
            // request.
            var blackList = new List<MongoId>();
            foreach (var prod in products)
            {
                int remainingToAdd = prod.Count;
                remainingToAdd = FindFittingSlots(prod, Inventory.Slots, remainingToAdd, false, returnValue, blackList);
                if (remainingToAdd > 0)
                {
                    remainingToAdd = FindFittingSlots(prod, Inventory.Slots, remainingToAdd, true, returnValue, blackList);
                }

                //this operation is transactional, i.e. if one product doesn't fit, nothing fits at all.
                if (remainingToAdd > 0 && !alwaysReturnFittingSlots)
                {
                    return new List<InventorySlotUpdateInfo>();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the count that could not be placed. Bag-holding slots are skipped in the first
        /// loop. If anything is left, the loop below recurses into the bags of those slots using
        /// the same findEmpty mode, and it appends to the same updates list and blacklist.
        /// </summary>
        private int FindFittingSlots(ProductToAdd product, IEnumerable<IInventorySlot> slots, int amountToAdd,
            bool findEmpty, List<InventorySlotUpdateInfo> updates, List<MongoId> blackList = null)
        {
            // The foreach casts each slot to VOInventorySlot, so a slot of any other type throws
            // InvalidCastException.
            foreach (VOInventorySlot slot in slots)
            {
                if (!(slot.Item != null && slot.Item.HasExtensionData<SubInventoryProductData>()))
                {
                    amountToAdd = TryAddToSlot(product, slot, amountToAdd, findEmpty, updates, blackList);
                }
                if (amountToAdd == 0)
                {
                    break;
                }
            }
            if (amountToAdd > 0)
            {
                //Check sub inventories of the main inventory that may have space for the product
                foreach (VOInventorySlot slot in slots)
                {
                    // The VOSubInventory check keeps recursion to one level: a bag lying inside
                    // another bag is never searched.
                    if (slot.Item != null && slot.Item.HasExtensionData<SubInventoryProductData>() && (! (slot.Inventory is VOSubInventory)))
                    {
                        var subInventoryData = slot.Item.GetExtensionData<SubInventoryProductData>();
                        var inv = subInventoryData.SubInventory as VOSubInventory;
                        // MayInsert is asked about the whole remaining amount, not about what a
                        // single slot could take.
                        if (inv.MayInsert(product.Product, amountToAdd))
                        {
                            amountToAdd = FindFittingSlots(product, subInventoryData.SubInventory.Slots, amountToAdd,
                                findEmpty, updates, blackList);
                        }
                    }
                    if (amountToAdd == 0)
                    {
                        break;
                    }
                }
            }

            return amountToAdd;
        }

        private int TryAddToSlot(ProductToAdd product, IInventorySlot slot, int amountToAdd, bool findEmpty, List<InventorySlotUpdateInfo> updates, List<MongoId> blackList = null)
        {
            // In the stacking pass only slots already holding this product qualify; in the empty
            // pass only empty slots do, as long as they are not locked. The two passes never
            // overlap for one slot.
            if ((!findEmpty && slot.Item != null && slot.Item.ProductId == product.ProductId) ||
                    (findEmpty && slot.Item == null && !slot.Locked))
            {
                // The amount recorded is clamped to the slot's room. Example: room for 8 with 12
                // still to add records 8 and returns 4.
                int spaceInSlot = slot.GetSpaceForProduct(product.Product);
                int amountToAddInThisSlot = Math.Min(spaceInSlot, amountToAdd);
                if (amountToAddInThisSlot > 0)
                {
                    // A blacklisted slot is skipped entirely and the amount passes through
                    // unchanged to the next slot.
                    if (blackList == null || !blackList.Contains(slot.Id))
                    {
                        updates.Add(new InventorySlotUpdateInfo()
                        {
                            Amount = amountToAddInThisSlot,
                            Slot = slot,
                            ProductId = product.ProductId,
                            Token = product.Token
                        });
                        //Slots can only be used once, so remember in order to not use slots twice/
                        amountToAdd -= amountToAddInThisSlot;
                        // Without a blacklist nothing is recorded, so the same slot may appear in
                        // several searches.
                        if (blackList != null)
                        {
                            blackList.Add(slot.Id);
                        }
                    }
                }
            }

            return amountToAdd;
        }

        private int GetProductCount(string productId, IEnumerable<IInventorySlot> inventoryToSearch)
        {
            // GetSlotsForProduct returns only slots holding the product, so slot.Item is never
            // null inside the sum.
            return GetSlotsForProduct(productId, inventoryToSearch).Sum(slot => slot.Item.Count);
        }

        /// <summary>
        /// Searches the whole inventory for the amount of products of the given type.
        /// </summary>
        /// <param name="productId">product the inventory gets searched for</param>
        public int GetProductCount(string productId)
        {
            // Counts across main slots, bag slots and every registered extension.
            return GetSlotsForProduct(productId, true).Sum(slot => slot.Item.Count);
        }

        /// <summary>
        /// Finds a slot that contains the product. If <c>productId</c> is not in the inventory,
        /// the returned value will be null.
        /// </summary>
        public IInventorySlot GetSlotForProduct(string productId)
        {
            return GetSlotsForProduct(productId, true).FirstOrDefault();
        }

        /// <summary>
        /// Searches the whole inventory for slots that contain the given product without regarding
        /// the amount of products in the slot at all. If <c>productId</c> is not in the inventory,
        /// the returned collection will be empty.
        /// </summary>
        /// <param name="productId">products the inventory gets searched for</param>
        /// <param name="includeExtensions">Also search in warehouse</param>
        /// <returns>a non-null collection of slots containing the product</returns>
        public IEnumerable<IInventorySlot> GetSlotsForProduct(string productId, bool includeExtensions = true)
        {
            // Extensions are left out here and added below only when requested, so no extension
            // slot is listed twice.
            IEnumerable<IInventorySlot> allSlots = GetAllSlots(false);

            if (includeExtensions)
            {
                foreach (var iep in _inventoryExtensions)
                {
                    var slots = iep.GetSlots();
                    // Providers that return null or no slots are skipped. Count() enumerates the
                    // provider's sequence once before Concat enumerates it again.
                    if (slots != null && slots.Count() > 0)
                    {
                        allSlots = allSlots.Concat(slots);
                    }
                }
            }

            return FindSlotsForItem(productId, false, allSlots);
        }

        public IEnumerable<IInventorySlot> GetSlotsForProduct(string productId, IEnumerable<IInventorySlot> inventoryToSearch)
        {
            return FindSlotsForItem(productId, false, inventoryToSearch);
        }

        /// <summary>
        /// With breakOnFound set, the search stops after the first match. A null slot set falls
        /// back to GetAllSlots without extensions.
        /// </summary>
        private IEnumerable<IInventorySlot> FindSlotsForItem(string productId, bool breakOnFound = false, IEnumerable<IInventorySlot> inventoryToSearch = null)
        {
            var foundSlots = new List<IInventorySlot>();
            if (inventoryToSearch == null)
            {
                inventoryToSearch = GetAllSlots();
            }

            foreach (var slot in inventoryToSearch)
            {
                if (slot.Item != null && slot.Item.ProductId == productId)
                {
                    foundSlots.Add(slot);
                }
                if (breakOnFound && foundSlots.Count > 0)
                {
                    break;
                }
            }

            return foundSlots;
        }

        public bool RemoveFromSlot(IInventorySlot slot, int amount)
        {
            _equipmentManager.RequestUnequipSlot(slot, null);

            // Returns false and changes nothing when the slot is missing or empty, or holds fewer
            // than amount. Example: a count of 3 with a request for 5 returns false.
            if (slot == null || slot.Item == null || slot.Item.Count < amount)
            {
                return false;
            }

            slot.Item.Count -= amount;
            // The emptied item is set to null so the slot counts as empty in the empty pass of
            // TryAddToSlot.
            if (slot.Item.Count == 0)
            {
                slot.Item = null;
            }

            _bus.Publish(new InventoryChangedMessage(this, _inventory));
            _bus.Publish(new InventorySlotChangedMessage(this, slot));
            return true;
        }

        //-----------------------------------------------------------------
        public void AddItemToSlot(IInventorySlot slot, string productId, int amount, JObject token = null)
        {
            // An empty slot gets a new user product from the product manager, which builds bag
            // data through the GetExtensionData overloads here. Bag and equipment products then
            // run their setup commands. Neither branch checks amount against stack space.
            if (slot.Item == null)
            {
                slot.Item = _productManager.CreateUserProduct(productId, token);
                slot.Item.Count = amount;

                if (slot.Item.HasExtensionData<SubInventoryProductData>())
                {
                    var command = new CreatedSubInventoryCommand(slot);
                    command.Execute();
                }

                if (slot.Item.HasExtensionData<IEquipment>())
                {
                    var command = new CreatedEquipmentSocketsCommand(slot);
                    command.Execute();
                }
            }
            else
            {
                // A slot holding a different product throws. The same product only has its count
                // raised.
                if (slot.Item.ProductId != productId)
                {
                    throw new ArgumentException("Cannot add product " + productId +
                                                    " to slot - there is another product: " + slot.Item.ProductId);
                }

                slot.Item.Count += amount;
            }

            _bus.Publish(new InventoryChangedMessage(this, _inventory));
            _bus.Publish(new InventorySlotChangedMessage(this, slot));
        }


        //-----------------------------------------------------------------
        public void MoveItem(IInventorySlot fromSlot, IInventorySlot toSlot)
        {
            if (fromSlot.Item == null && toSlot.Item == null)
            {
                throw new System.ArgumentNullException("Cannot swap items when slots are empty.");
            }

            // check if slot supports move
            bool isMoveToSupported = toSlot.Item == null ? true : SlotSupportsCategories(fromSlot, toSlot.Item.ProductTemplate.Categories);
            bool isMoveFromSupported = fromSlot.Item == null ? true : SlotSupportsCategories(toSlot, fromSlot.Item.ProductTemplate.Categories);
            if (!isMoveToSupported || !isMoveFromSupported)
            {
                _bus.Publish(new ShowTextMessage(this, Loca.Get("popup_slot_invalid_category_text"), Loca.Get("popup_slot_invalid_category_title")));
                return;
            }

            if (fromSlot != null && fromSlot.Equipped)
            {
                _equipmentManager.RequestUnequipSlot(fromSlot, null);
            }

            if (toSlot != null && toSlot.Equipped)
            {
                _equipmentManager.RequestUnequipSlot(toSlot, null);   
            }

            var fromType = GetSlotType(fromSlot);
            var toType = GetSlotType(toSlot);

            // Moving Bag to Warehouse or a follower inventory is destructive, so we check if it is empty before moving
            if (toType == MoveItemCommand.SlotType.Warehouse || toType == MoveItemCommand.SlotType.Follower)
            {
                // A bag may go to the warehouse or a follower only when none of its sub-slots
                // holds an item. Otherwise the move is abandoned without any message.
                if (fromSlot.Item != null && fromSlot.Item.ProductTemplate.IsBag)
                {
                    var slots = fromSlot.Item.GetExtensionData<SubInventoryProductData>().SubInventory.Slots;
                    var isBagEmpty = !slots.Any(s => s.Item != null);
                    if (!isBagEmpty) return;
                }
            }

            // Dropping a slot onto itself does nothing beyond the unequip requests above.
            if (fromSlot != toSlot)
            {
                if (fromSlot.Item != null || toSlot.Item != null)
                {
                    var cmd = new MoveItemCommand(fromSlot, fromType, toSlot, toType);
                    cmd.Execute();
                }
            }
        }

        /// <summary>
        /// Warehouse and follower are recognised by the owning inventory and equipment by the slot
        /// type. Everything else, bag sub-slots included, counts as Inventory.
        /// </summary>
        private MoveItemCommand.SlotType GetSlotType(IInventorySlot slot)
        {
            if (slot.Inventory is VOWarehouse)
            {
                return MoveItemCommand.SlotType.Warehouse;
            }
            if (slot.Inventory is VOFollowerInventory)
            {
                return MoveItemCommand.SlotType.Follower;
            }
            if (slot is VOEquipmentSlot)
            {
                return MoveItemCommand.SlotType.Equipment;
            }
            return MoveItemCommand.SlotType.Inventory;
        }

        public void DiscardItemInSlot(IInventorySlot slot, string content)
        {
            // Requires slot.Item to be non-null. Products that may not be discarded are ignored
            // without any message.
            if (!slot.Item.ProductTemplate.MayDiscard)
            {
                return;
            }

            if (slot.Item.ProductTemplate.IsBag)
            {
                var subInventoryData = slot.Item.GetExtensionData<SubInventoryProductData>();
                
                bool notEmpty = subInventoryData.SubInventory.Slots.Any(s => s.Item != null);
                if (notEmpty)
                {
                    _bus.Publish(new ShowTextMessage(this, Loca.Get("cant_discard_nonempty_bag"),
                        Loca.Get("unable_to_discard"),
                        null, new[] { new NotificationButton(Loca.Get("alert_button_ok")) }));
                    return;
                }
            }

            // Nothing is removed yet: removal happens in OnConfirmed, with the amount the player
            // picked in the popup.
            _bus.Publish(new ShowPopupMessage(this, typeof(DiscardProductNotification), new NotificationButton[0],
                new DiscardProductNotificationData()
                {
                    Title = Loca.Get("popup_discard_inventory_item_title"),
                    Product = slot.Item,
                    OnConfirmed = n =>
                    {
                        // Checked again at confirmation time because the slot may have been
                        // emptied while the popup was open.
                        if (slot != null && slot.Item != null)
                        {
                            var command = new RemoveFromInventoryCommand(slot, this,
                                (n as DiscardProductNotification).Amount);
                            command.Execute();
                        }
                    },
                    Content = content
                }));
        }

        //-----------------------------------------------------------------
        public void RegisterInventoryExtension(IInventoryExtensionProvider provider)
        {
            // Registering the same provider twice has no effect, so its slots are never searched
            // twice.
            if (!_inventoryExtensions.Contains(provider))
            {
                _inventoryExtensions.Add(provider);
            }
        }

        //-----------------------------------------------------------------
        public void DeRegisterInventoryExtension(IInventoryExtensionProvider provider)
        {
            if (_inventoryExtensions.Contains(provider))
            {
                _inventoryExtensions.Remove(provider);
            }
        }

        //-----------------------------------------------------------------

        private bool SlotSupportsCategories(IInventorySlot slot, List<ProductCategory> categories)
        {
            // if the input inventory slot has no categories defined, we allow all products to be dragged to it
            if (slot.Categories.Count() == 0)
            {
                return true;
            }

            // check for each categories of the product if it exists in the restricted categories array
            foreach (var cat in categories)
            {
                // One shared category is enough. Example: a slot restricted to A accepts a product
                // in categories B and A.
                if (slot.Categories.Contains(cat))
                {
                    return true;
                }
            }

            return false;
        }

        //-----------------------------------------------------------------
        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            // Only subInventory templates get extension data. data must contain "size", otherwise
            // the lookup or int.Parse throws.
            if (template.Categories.Contains(ProductCategory.subInventory))
            {
                SubInventoryProductTemplate result = new SubInventoryProductTemplate();
                result.ProductTemplate = template;
                result.Size = int.Parse(data["size"].ToString());

                var categories = new List<ProductCategory>();
                // "inventory_categories" may be an array or a single value. When it is absent the
                // list stays empty, which leaves the bag's slots unrestricted.
                if (data["inventory_categories"] != null)
                {
                    if (data["inventory_categories"] is JArray)
                    {
                        foreach (var cat in data["inventory_categories"])
                        {
                            categories.Add(Core.Util.EnumConverter<ProductCategory>.Convert(cat.ToString()));
                        }
                    } else
                    {
                        categories
                            .Add(Core.Util.EnumConverter<ProductCategory>
                            .Convert(
                            data["inventory_categories"].ToString()));
                    }
                }
                
                result.RestrictedCategories = categories;

                return result;
            }

            return null;
        }

        //-----------------------------------------------------------------
        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            if (product.ProductTemplate.Categories.Contains(ProductCategory.subInventory))
            {
                VOSubInventory result = new VOSubInventory();
                // Builds the bag from the stored "sub_inventory" JSON. Each contained product is
                // then initialized, just as InitializeSelf does for the main slots.
                Core.WebServices.RemoteServices.Converter.PopulateObject(result, data["sub_inventory"].ToString(Newtonsoft.Json.Formatting.None), true);
                result.Item = product;

                // the sub inventory user products need to be initialized as well
                Array.ForEach(result.Slots, s => { _productManager.InitUserProduct(s.Item); });

                return new SubInventoryProductData()
                {
                    UserProduct = product,
                    SubInventory = result
                };
            }
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            if (template.Categories.Contains(ProductCategory.subInventory))
            {
                VOSubInventory result = new VOSubInventory();

                SubInventoryProductTemplate templateData = template.GetExtensionData<SubInventoryProductTemplate>();

                var slots = new List<VOInventorySlot>();
                // A new bag gets Size fresh empty slots, and all of them share the template's
                // RestrictedCategories list instance. A Size of 0 gives a bag with no slots.
                for (int i = 0; i < templateData.Size; i++)
                {
                    slots.Add(new VOInventorySlot() { Id = MongoId.CreateNew(), Categories = templateData.RestrictedCategories });
                }
                result.Slots = slots.ToArray();

                result.Item = product;

                return new SubInventoryProductData()
                {
                    UserProduct = product,
                    SubInventory = result
                };
            }
            return null;
        }

        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
        }
        
        /// <summary>
        /// Divides holdings by the unit price. Example: 17 held at a price of 5 gives 3.
        /// </summary>
        public int GetMaxPossibleBuyAmount(IBasePrice price)
        {
            var prodPrice = (ProductPrice)price;
            var count = GetProductCount(prodPrice.ProductId);

            return UnityEngine.Mathf.FloorToInt(count / prodPrice.Amount);

        }

        public PaymentFailure HasSufficientBalance(IBasePrice price, uint amount)
        {

            var prodPrice = (ProductPrice)price;
            var count = GetProductCount(prodPrice.ProductId);
            // The unit price is multiplied by the purchase amount. Example: price 5 and amount 3
            // need at least 15 held.
            if (count < price.Amount * amount)
            {
                return PaymentFailure.MissingProducts;
            }
            return PaymentFailure.None;
        }

        /// <summary>
        /// Deducts from main slots, then bag slots, then extension slots, and stops once the total
        /// is covered. The per-slot amounts come back as the payment result. There is no balance
        /// check here: if holdings are short, the loop just takes what it finds.
        /// </summary>
        public object Pay(IBasePrice price, uint amount)
        {
            List<InventorySlotUpdateData> updates = new List<InventorySlotUpdateData>();
            var prodPrice = (ProductPrice)price;
            var remainingAmount = price.Amount * amount;
            //remove all occurences of product
            IEnumerable<IInventorySlot> allSlots = GetAllSlots();
            foreach (var iep in _inventoryExtensions)
            {
                var slots = iep.GetSlots();
                if (slots != null && slots.Count() > 0)
                {
                    allSlots = allSlots.Concat(slots);
                }
            }

            foreach (var slot in allSlots)
            {
                if (slot.Item != null && slot.Item.ProductId == prodPrice.ProductId)
                {
                    // Example: with 15 to pay from stacks of 10 and 8, the first gives 10 and the
                    // second 5, leaving 3 in it.
                    var amountFromThisSlot = (int)Math.Min(slot.Item.Count, remainingAmount);
                    slot.Item.Count -= amountFromThisSlot;
                    remainingAmount -= (uint)amountFromThisSlot;
                    updates.Add(new InventorySlotUpdateData
                    {
                        Amount = amountFromThisSlot,
                        SlotId = slot.Id
                    });

                    // Emptied slots are cleared so they count as free space again.
                    if (slot.Item.Count == 0)
                    {
                        slot.Item = null;
                    }
                }
                if (remainingAmount == 0)
                {
                    break;
                }
            }
            // Only the inventory-wide message is published here, with no per-slot change messages.
            _bus.Publish(new InventoryChangedMessage(this, Inventory));
            return updates;
        }

        public ShowPopupMessage ShowInsufficientAlert(IBasePrice price, uint amount,
            PaymentFailure failure)
        {
            var prodPrice = (ProductPrice)price;
            // The alert is built and returned, not published. Its price line shows the unit price
            // together with the requested amount.
            var basePrice = (IBasePrice)prodPrice;

            var okkey = "alert_button_ok";
            var title = Loca.Get("purchase_error_balance_product_title");
            var text = Loca.Get("purchase_error_balance_product_text");

            return new ShowPopupMessage(this, new NotificationConfig(
                typeof(StandardNotification),
                new NotificationButton(Loca.Get(okkey)),
                new StandardNotificationData()
                {
                    Title = title,
                    Content = text,
                    Icon = null,
                    Priority = PopupPriority.PRIORITY_HIGHEST,
                    Prices = new []{new PriceAmount(basePrice, amount)}
                }));
        }

        //-----------------------------------------------------------------
        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            // Replaces the inventory reference only and publishes no change message.
            _inventory = msg.UserData.Inventory;
        }

        //-----------------------------------------------------------------
        private void OnNoDropTargetFound(NoDropTargetFoundMessage msg)
        {
            // only handle the logic if there is no drop target found and the item is being dragged from an inventory
            if (msg.DraggedObject.DragSource is IInventorySlot &&
                msg.DraggedObject is InventorySlotViewModel &&
                !(msg.DraggedObject is WarehouseSlotViewModel))
            {
                // Dragging an item outside any drop target offers it for discard, with the drop
                // error shown as the popup content. Warehouse slot view models are excluded above.
                IInventorySlot inventorySlot = msg.DraggedObject.DragSource as IInventorySlot;
                DiscardItemInSlot(inventorySlot, msg.ErrorMessage);
            }
        }

    }
}
