/*
 * The base for shop entry views that show a list of prices. Subclasses supply GetPrices. Refresh
 * builds the list provider from PriceListConfig on its first call and then pushes the current
 * prices into it. Each row gets its price through UpdatePrice.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
	public abstract class ShopBaseViewModel : ViewModelBehavior
	{
		public Text Name;
		public Text Description;
		public Image Icon;

		public ListConfig PriceListConfig;
		protected ListProvider<IBasePrice, PriceDisplayConfig> _priceListProvider;

		protected abstract IEnumerable<IBasePrice> GetPrices();

		protected virtual void Refresh()
		{
			// Created once and reused, so later refreshes update the same list.
			if (_priceListProvider == null)
			{
                _priceListProvider = new ListProvider<IBasePrice, PriceDisplayConfig>(PriceListConfig){ UpdateDelegate = UpdatePrice };
			}
			_priceListProvider.UpdateData(GetPrices());
		}

		private void UpdatePrice(PriceDisplayConfig vm, IBasePrice data)
		{
			vm.Price = data;
		}
	}
}
