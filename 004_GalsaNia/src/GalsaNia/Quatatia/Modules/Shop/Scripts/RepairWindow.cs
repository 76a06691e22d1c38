/*
 * Runs the repair window. SetItemToRepair takes an inventory slot, checks that its item is
 * repairable and missing durability, and shows it in RepairSlot. The template's repair cost is
 * then laid out as a list of required products plus one currency price. RefreshBasePrice decides
 * whether the player can pay and enables the repair button only then; Repair sends a
 * RepairItemRequest through the payment manager. A finished repair comes back as a
 * RepairItemMessage, which the window republishes as a slot change, and every slot change it
 * receives resets the window to empty.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Repair.Scripts;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Messages;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Commands;
using System;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Payment;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
    public class RepairWindow : BaseWindow<ShopWindowAction>
    {


        public Text Title;
        public Text Description;
        public RepairSlotViewModel RepairSlot;
        public GameObject PriceButtonWithIcon;
        public Image ButtonIcon;
        public PriceDisplayConfig BalancePrice;
        public ListConfig RequiredProducts;

		/// <summary>
		/// Feeds the required-products list; it is created on the first priced refresh and dropped
		/// when the price is cleared.
		/// </summary>
		ListProvider<ProductUserCount, ProductQuantity> _pageContentProvider;

		/// <summary>
		/// Set together with _slot only after SetItemToRepair accepts an item, and read by Repair.
		/// </summary>
		private IRepearable _repairable;
		private IInventorySlot _slot;
		


		/// <summary>
		/// Non-null whenever an item's price is shown, whether or not it is affordable; Repair
		/// checks only this field.
		/// </summary>
		private IBasePrice _basePrice;

        IBalanceProvider _balance;
        IProductManager _productManager;
        IPaymentManager _paymentManager;

		IMessageBus _messageBus;


        public override  void OnAwake()
        {
            base.OnAwake();
        }

        protected override void registerServices()
        {
            base.registerServices();
            _balance = _serviceLocator.GetService<IBalanceProvider>();
            _productManager = _serviceLocator.GetService<IProductManager>();
            _paymentManager = _serviceLocator.GetService<IPaymentManager>();
			_messageBus = _serviceLocator.GetService<IMessageBus>();

		}

        protected override void Init()
        {
            base.Init();
            // The window starts empty, so the price and the button stay hidden until an item is
            // added.
            ClearRepairSlot();
            Title.text = Loca.Get("repair_window_title");
			AddSubscribtionForCleanup (_bus.Subscribe<RepairItemMessage> (OnRepairItemMessage));
			AddSubscribtionForCleanup (_bus.Subscribe<InventorySlotChangedMessage> (OnInventorySlotChanged));
		}

		void OnInventorySlotChanged(InventorySlotChangedMessage msg)
		{
			// Any slot change, including the one republished after a repair, resets the window to
			// empty.
			ClearRepairSlot ();
		}

		void ClearRepairSlot()
		{
			RepairSlot.Item = null;
			RefreshBasePrice (null);
			Description.text = Loca.Get ("add_item_to_repair");
			PriceButtonWithIcon.GetComponent<ButtonWithGraphic>().interactable = false;
		}

		void OnRepairItemMessage(RepairItemMessage obj)
		{
			// Republishes the repair as a change of the stored slot, so slot-change listeners can
			// react.
			_messageBus.Publish (new InventorySlotChangedMessage (this, _slot));
        }

        void UpdateProductQuantity(ProductQuantity vm, ProductUserCount data)
        {
            // Sets up each row of the required-products list, with the user count hidden and
            // valid-count highlighting on.
            vm.ShowUserCount = false;
            vm.HighlightValidCount = true;
            vm.ProductCount = data;

        }

        public void SetItemToRepair(IInventorySlot slot)
        {
			var repairable = slot.Item.GetExtensionData<IRepearable>();
			// Items without repairable data are rejected with a notice and leave the current
			// window state unchanged.
			if (repairable == null) {
				_messageBus.Publish(new ShowTextMessage(this, Loca.Get("item_not_repairable"), Loca.Get("unable_to_repair_item"), "fehlt", 
					new[] { new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue) }));
				return;
			}
			// An item whose durability already equals the template maximum is rejected the same
			// way; anything below the maximum goes on.
			if (repairable.Durability == slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability) {
				_messageBus.Publish(new ShowTextMessage(this, Loca.Get("item_at_full_durability"), Loca.Get("unable_to_repair_item"), "fehlt", 
					new[] { new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue) }));
				return;
			}
			_slot = slot;
			_repairable = repairable;
            RepairSlot.Item = _slot.Item;
            // The price comes from the template's RepairCost, not from the item.
            RefreshBasePrice(slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().RepairCost);
        }

        private void RefreshBasePrice(IBasePrice basicPrice)
        {
            bool afford = true;
            // A null price is the empty state. Any rows on screen are cleared with an empty list
            // before the provider is dropped, and the price and the button are hidden.
            if (basicPrice == null)
            {
				if (_pageContentProvider != null) {
					_pageContentProvider.UpdateData(new List<ProductUserCount>());
					_pageContentProvider = null;
				}

				_basePrice = null; 
                BalancePrice.gameObject.SetActive(false);
                ButtonIcon.sprite = IconUtils.GetIcon("reparieren_i");
                PriceButtonWithIcon.SetActive(false);

                return; 
            }
            else
            {
                PriceButtonWithIcon.SetActive(true);
            }

            if (_pageContentProvider == null)
            {
                _pageContentProvider = new ListProvider<ProductUserCount, ProductQuantity>(RequiredProducts) { UpdateDelegate = UpdateProductQuantity };
            }
            List<ProductUserCount> list = new List<ProductUserCount>();
            bool hasEnoughProducts = true;
			// RepairCost is read as a composite price that holds product entries and a currency
			// entry.
			var compositePrice = basicPrice as VOCompositePrice;
			var prices = compositePrice.Prices;
            foreach (var each in prices)
            {
                if (each is ProductPrice)
                {
                    ProductPrice product = (ProductPrice)each;
                    // Every product entry must be covered. For example, needing 3 of a product
                    // while owning 2 makes hasEnoughProducts false for the rest of the loop.
                    hasEnoughProducts = hasEnoughProducts && _productManager.GetProductCount(product.ProductId) >= product.Amount;
                    var template = _productManager.GetTemplate(product.ProductId);
                    int count = _productManager.GetProductCount(product.ProductId);
                    list.Add(new ProductUserCount() { Count = (int)product.Amount, Product = template, UserCount = count });
                }
            }
            _pageContentProvider.UpdateData(list);

            // Only the first VOPrice entry is used as the currency cost, and it is shown as a new
            // price object.
            var price = prices.FirstOrDefault(each => each is VOPrice) as VOPrice;
            BalancePrice.Price = new VOPrice(price.Amount, price.Currency);

            
            // The balance check counts as failed unless it returns the default value, PaymentFailure.None.
            if (!IsDefaultValue(_balance.HasSufficientBalance(price, 1)))
            {
                afford = false;
            }


            BalancePrice.gameObject.SetActive(true);
            ButtonIcon.sprite = IconUtils.GetIcon("reparieren");
            _basePrice = basicPrice;
            // The button is enabled only when both gold and products are enough. When products are
            // short, the items message is shown even if gold is short too.
            if (afford && hasEnoughProducts)
            {
                Description.text = Loca.Get("press_button_to_repair");
                PriceButtonWithIcon.GetComponent<ButtonWithGraphic>().interactable = true;
            }
            else
            {
                if (hasEnoughProducts)
                {
                    Description.text = Loca.Get("cant_afford_gold_repair");
                }
                else
                {
                    Description.text = Loca.Get("cant_afford_items_repair");
                }
                PriceButtonWithIcon.GetComponent<ButtonWithGraphic>().interactable = false;
            }
        }

        /// <summary>
        /// Compares against default(T) with the type's default equality, so for an enum the default
        /// is the member with value 0.
        /// </summary>
        static bool IsDefaultValue<T>(T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }

		public void Repair()
		{
			// Does nothing until SetItemToRepair has produced a price.
			if (_basePrice != null) {
				RepairItem (_repairable, _slot, _basePrice);
			}
		}

		public void RepairItem (IRepearable item, IInventorySlot slot, IBasePrice basePrice = null, Action<AbstractCommand> commandCallback = null)
		{
			// The request also gets RepairSlot, so its sprite animation starts from the slot's
			// position.
			var request = new RepairItemRequest (item, slot, basePrice, RepairSlot);
			if (commandCallback != null)
				request.CommandCallback += commandCallback;
			_paymentManager.ExecuteRequest (request);
		}
    }
}
