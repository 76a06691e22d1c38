/*
 * Popup where the player picks how many units of a conversion to produce. ProcessData stores the
 * conversion and slot, fills the title, description and image from the conversion's first result,
 * and sets up the pager. RefreshTotalBuyPrice scales the duration, the price and the needed
 * ingredient counts by the pager's current amount. StartProduction closes the popup and asks
 * IProductionManager to start that amount in the slot.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Production.Notifications
{
	public class ChooseProductionNotification : AbstractNotification<ChooseProductionNotificationData>
	{
		public Text Title;

		public Text Description;

		public ProductImage ProductImage;

		public AmountPager AmountPager;

		public PriceDisplayConfig TotalBuyPrice;

		public Button BuyButton;

		public ListConfig ListConfig;

		private ListProvider<ProductUserCount, ProductQuantity> _pageContentProvider;

		#region input data

		private IProductConversion _productConversion;
		private IProductionSlot _productionSlot;
		private IProductTemplate _result;

		#endregion

		private IProductManager _productManager;

		protected override void ProcessData(ChooseProductionNotificationData data)
		{
			// The list provider is built only once and is reused when the popup is shown again
			// with new data.
			if (_pageContentProvider == null)
			{
				_pageContentProvider = new ListProvider<ProductUserCount, ProductQuantity>(ListConfig)
				{
					UpdateDelegate = UpdateProductQuantity
				};
			}
			
			_productManager = _serviceLocator.GetService<IProductManager>();
			
			// store input
			_productConversion = data.ProductConversion;
			_productionSlot = data.ProductionSlot;
			// Only the first product result is displayed; an empty ProductResults list makes First
			// throw.
			_result = data.ProductConversion.ProductResults.First().Product;
			
			// init display
			Title.text = _result.Translation + " - " + DateUtils.timeSpanString(data.ProductConversion.Duration);
			Description.text = _result.DescriptionTranslation;
			ProductImage.Product = _result;
			AmountPager.Init(1, data.MaxProduction, 1);
			RefreshTotalBuyPrice();
			// A MaxProduction of 0 or less disables the buy button.
			BuyButton.interactable = data.MaxProduction > 0;
		}

		public void RefreshTotalBuyPrice()
		{
			// This overwrites the title set in ProcessData with the total time; for example, a
			// 30-minute conversion at amount 3 shows 90 minutes.
			Title.text = _result.Translation + " - " + DateUtils.timeSpanString(_productConversion.Duration*AmountPager.CurrentAmount);
			var vo = _productConversion.Price as VOPrice;
			// The total is the per-unit amount times the pager amount, in the same currency, cast
			// to uint; for example, 25 at amount 4 gives 100. This needs the conversion price to
			// be a VOPrice.
			TotalBuyPrice.Price = new VOPrice((uint) (vo.Amount*AmountPager.CurrentAmount), vo.Currency);
			RefreshProductCounts();
		}

		private void RefreshProductCounts()
		{
			var data = new List<ProductUserCount>();
			foreach (var entry in _productConversion.ProductSources)
			{
				// Each ingredient row pairs the needed count, which is the per-unit quantity times
				// the amount, with the player's current stock of that product.
				data.Add(new ProductUserCount() {Count = entry.Quantity * AmountPager.CurrentAmount, Product = entry.Product, UserCount = _productManager.GetProductCount(entry.Product.Id)});
			}
			
			_pageContentProvider.UpdateData(data);
		}

		public void StartProduction()
		{
			Close();

			_serviceLocator.GetService<IProductionManager>().StartProduction(_productConversion, _productionSlot, (uint) AmountPager.CurrentAmount);
		}

		private void UpdateProductQuantity(ProductQuantity vm, ProductUserCount data)
		{
			vm.ShowUserCount = false;
			vm.HighlightValidCount = true;
			vm.ProductCount = data;
		}
	}
}
