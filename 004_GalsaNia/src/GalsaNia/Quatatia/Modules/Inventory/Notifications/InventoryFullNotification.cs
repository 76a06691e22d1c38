/*
 * Popup shown when incoming products do not fit the inventory. It lists the products in a paged
 * list and lets the player drop incoming products or empty whole slots. After each such change,
 * and on every InventorySlotChangedMessage, RefreshConfirmButton recomputes required and available
 * space. It also recomputes the fitting slots and decides whether confirming is allowed.
 * Confirming closes the popup and hands the last computed fitting slots to the stored
 * CollectProductCommand. Closing always navigates to the mailbox window.
 */
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Inventory.Notifications
{

    public class InventoryFullNotification : AbstractNotification<InventoryFullNotificationData>
    {
        [SerializeField]
        public Text Title;

        [SerializeField]
        public Text Description;


        [SerializeField]
        public Button ConfirmSelectionButton;

        [SerializeField]
        public Text RequiredLabel;

        [SerializeField]
        public Text CurrentLabel;

        [SerializeField]
        public PagedListConfig ListConfig;
        /// <summary>
        /// Created on the first ProcessData and reused, so later calls only swap the data.
        /// </summary>
        private PagedListProvider<ProductToAdd, ProductToAddViewModel> _pageContentProvider;
        private IInventoryManager _inventoryManager;

        /// <summary>
        /// A private list copy, so removals here do not change the caller's ProductsToAdd.
        /// </summary>
        private List<ProductToAdd> _productsToAdd;

        private CollectProductCommand _cmd;

        /// <summary>
        /// Written by RefreshConfirmButton and read by AddProductsConfirmed, so it always reflects
        /// the latest refresh.
        /// </summary>
        private IEnumerable<InventorySlotUpdateInfo> _fittingSlots;

        protected override void ProcessData(InventoryFullNotificationData data)
        {
            _cmd = data.CommandToExecute;
            _productsToAdd = data.ProductsToAdd.ToList();

            // Building the provider only once keeps the delegates from being reassigned on
            // repeated ProcessData calls.
            if (this._pageContentProvider == null)
            {
                this._pageContentProvider =
                    new PagedListProvider<ProductToAdd, ProductToAddViewModel>(ListConfig)
                {
                };
                this._pageContentProvider.UpdateDelegate = UpdateSelection;
                this._pageContentProvider.ResetDelegate = ResetSelection;
                
            }

            this._pageContentProvider.UpdateData(_productsToAdd, false);
            
           
            // Stays disabled until RefreshConfirmButton runs from Init, a removal or a slot
            // change.
            this.ConfirmSelectionButton.interactable = false;
            // A null or empty title or content falls back to the localized default text.
            this.Title.text = data.Title != null && data.Title != string.Empty ?
                data.Title : Loca.Get("popup_inventory_full_title");
            this.Description.text = data.Content != null && data.Content != string.Empty ?
                data.Content : Loca.Get("remove_item_hint");
        }

        protected override void registerServices()
        {
            base.registerServices();
            _inventoryManager = _serviceLocator.GetService<IInventoryManager>();
        }

        protected override void Init()
        {
            base.Init();
            RefreshConfirmButton();
            // Any slot change in the inventory re-evaluates space. The subscription is registered
            // so it is removed on cleanup.
            AddSubscribtionForCleanup(this._bus.Subscribe<InventorySlotChangedMessage>(OnInventorySlotChanged));

        }

        private void UpdateSelection(ProductToAddViewModel vm, ProductToAdd data)
        {
            vm.Product = data;
        }

        private void ResetSelection(ProductToAddViewModel comp)
        {
            comp.Product = null;
        }

        /// <summary>
        /// Closes first, then passes the fitting slots from the most recent refresh to the command.
        /// </summary>
        public void AddProductsConfirmed()
        {
            this.Close();
            _cmd.ModifySlotUpdatesAndExecute(_fittingSlots);
        }

        public void RemoveProductToAdd(ProductToAdd product)
        {
            _productsToAdd.Remove(product);
            this._pageContentProvider.UpdateData(_productsToAdd, false);
            RefreshConfirmButton();

           
        }

        public void RemoveFromSlot(IInventorySlot slot)
        {
            // Removes the slot's entire stack, using its current Count, and then refreshes the
            // space display.
            RemoveFromInventoryCommand cmd = new RemoveFromInventoryCommand(slot, _inventoryManager, slot.Item.Count);
            cmd.Execute();
            RefreshConfirmButton();
        }

        /// <summary>
        /// Each incoming product takes one slot per MaxStack-sized chunk. Example: 25 items with
        /// MaxStack 10 split into 10, 10 and 5, needing 3 slots. A MaxStack of zero or less is
        /// treated as unlimited and gives a single chunk.
        /// </summary>
        private void RefreshConfirmButton()
        {
            // Counts empty slots. This value is only kept when there are no products; otherwise it
            // is replaced below.
            int freeSlots = _inventoryManager.GetAllSlots().Count(e => e.Item == null);

            var _productsToAddSplittedByMaxStack = new List<ProductToAdd>();

            foreach (var product in _productsToAdd)
            {
                var countOfItemToSplit = product.Count;
                while (countOfItemToSplit > 0) {
                    var _currentCountOfItemsToAdd = product.Product.MaxStack > 0 ?
                        Math.Min(countOfItemToSplit, product.Product.MaxStack) : countOfItemToSplit;
                    countOfItemToSplit -= _currentCountOfItemsToAdd;
                    var splittedProductToAdd = new ProductToAdd
                    {
                        Count = _currentCountOfItemsToAdd,
                        Product = product.Product,
                        Token = product.Token,
                        ProductId = product.ProductId
                    };
                    _productsToAddSplittedByMaxStack.Add(splittedProductToAdd);
                }
            }

            // One entry per max-stack chunk, so this is the number of slots needed.
            int requiredSlots = _productsToAddSplittedByMaxStack.Count;
            if (_productsToAddSplittedByMaxStack.Count > 0)
            {
                _fittingSlots = _inventoryManager.GetFittingSlots(_productsToAddSplittedByMaxStack);
                // Free space shown is the count of slots fitting the first chunk only, not every
                // chunk.
                freeSlots =_inventoryManager.GetAllFittingSlots(_productsToAddSplittedByMaxStack.First()).Count();
                // Confirm is enabled only when the call with false as its second argument returns
                // at least one slot update.
                bool noAlternative = _inventoryManager.GetFittingSlots(_productsToAddSplittedByMaxStack, false).Count() > 0;


                ConfirmSelectionButton.interactable = noAlternative;
            }
            else
            {
                // With nothing left to add, confirm is allowed and the command receives no slot
                // updates.
                _fittingSlots = new List<InventorySlotUpdateInfo>();
                ConfirmSelectionButton.interactable = true;
            }


            RequiredLabel.text = Loca.Get("add_products_required_space", "space", requiredSlots.ToString());
            CurrentLabel.text = Loca.Get("add_products_current_space", "space", freeSlots.ToString());


            // Example: 3 required and 2 available turns the label red; 3 and 3 turns it green.
            if (freeSlots >= requiredSlots)
                this.CurrentLabel.color = Color.green;
            else
                this.CurrentLabel.color = Color.red;
           

        }

        private void OnInventorySlotChanged(InventorySlotChangedMessage msg)
        {
            RefreshConfirmButton();
        }

        public override void OnClosed()
        {
            base.OnClosed();
            this._bus.Publish(new Navigate(this, typeof(Mailbox.Scripts.MailboxWindow), NavigateAction.Show));
        }
    }
}
