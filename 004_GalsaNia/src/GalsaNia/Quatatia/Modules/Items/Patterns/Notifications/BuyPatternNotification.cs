/*
 * Purchase dialog for a pattern item. The base class is expected to call registerServices and
 * ProcessData before Init: ProcessData stores the notification data and fills the name,
 * description and icon, and Init then uses that data and the product manager to load the pattern
 * texture, set the base price, start the amount pager and feed the texture to each preview.
 * RefreshTotalBuyPrice recomputes the total from the pager, and Buy closes the dialog and passes
 * the chosen amount to the shop manager.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Scripts.UI;
using GalsaNia.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace GalsaNia.Quatatia.Modules.Items.Patterns.Notifications
{
	public class BuyPatternNotification : AbstractNotification<BuyItemNotificationData>
	{

        public Text ItemName;
        public Text ItemDescription;

        public Text UserCount;
        public Image Icon;

        public PriceDisplayConfig BaseBuyPrice;
        public PriceDisplayConfig TotalBuyPrice;

        public AmountPager AmountPager;
        public List<UIPatternPreview> Previews;

        public PriceDisplayConfig BalancePrice;

        IProductManager _productManager;
        IGameConstants _gameConstants;

        IShopItem _item;
        BuyItemNotificationData apv;
        string _seller;
        Action<AbstractCommand> _buyItemCallback;

        protected override void Init()
		{
			base.Init();

            // apv is set by ProcessData. If Init runs first, data is null here.
            BuyItemNotificationData data = apv as BuyItemNotificationData;
            Texture tex = Resources.Load<Texture>("Textures/Patterns/" + (_productManager.GetTemplate((string)data.Item.Id)).GetExtensionData<IPatternTemplate>().PatternSkin);

            // A BasicPrice in the data overrides the shop item's own price.
            BaseBuyPrice.Price = data.BasicPrice ?? _item.Price;

            _buyItemCallback = data.BuyCommandAddedCallback;

            AmountPager.Init(1, data.MaxBuyAmount, 1);
            RefreshTotalBuyPrice();

            // Previews share one texture with horizontal offsets of 0, 20, 40 and so on, each 20
            // more than the previous one.
            int size = 20;
            int offset = 0;

            // Setup previews
            foreach (var preview in Previews)
            {
                preview.Init(tex, offset);
                offset += size;
            }
		}

        protected override void DeInit()
		{
			base.DeInit();

            foreach (var preview in Previews)
            {
                preview.DeInit();
            }
		}

        protected override void registerServices()
        {
            base.registerServices();
            _productManager = _serviceLocator.GetService<IProductManager>();
            _gameConstants = _serviceLocator.GetService<IGameConstants>();
        }

        protected override void ProcessData(BuyItemNotificationData data)
        {
            apv = data;

            _item = data.Item;
            _seller = data.SellerId;

            ItemName.text = _item.Translation;
            ItemDescription.text = _item.DescriptionTranslation;

            ItemName.text = _item.Translation;
            Icon.sprite = _item.Icon;
        }

        public void RefreshTotalBuyPrice()
        {
            VOPrice basePrice = BaseBuyPrice.Price as VOPrice;
            // Expects the base price to be a VOPrice. For example, an amount of 150 with a pager
            // value of 3 gives 450 in the same currency; the product is truncated to uint.
            TotalBuyPrice.Price = new VOPrice((uint)(basePrice.Amount * AmountPager.CurrentAmount), basePrice.Currency);
        }

        public void Buy()
        {
            // The dialog closes before the purchase request is sent, and the command callback from
            // the notification data goes to the shop manager.
            Close();
            _serviceLocator.GetService<IShopManager>().BuyItem(_item, (uint)AmountPager.CurrentAmount, _seller, null, _buyItemCallback);
        }

		/// <summary>
		/// Turns on both user-count display and valid-count highlighting on the given view, and
		/// gives it the count data.
		/// </summary>
		private void UpdateProductQuantity(ProductQuantity vm, ProductUserCount data)
		{
			vm.ShowUserCount = true;
			vm.HighlightValidCount = true;
			vm.ProductCount = data;
		}
	}
}
