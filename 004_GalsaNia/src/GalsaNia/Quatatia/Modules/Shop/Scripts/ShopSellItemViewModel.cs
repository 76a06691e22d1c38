/*
 * The view for one entry in the sell area, built around a slot item. Setting Item recomputes the
 * line's sell price and fills the display, or shows the empty state when no item is set. The view
 * model itself, not the item, is the drag source. ReturnToInventory sends "ReturnSellItem" upward
 * with the item.
 */
using System.Collections.Generic;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
	public class ShopSellItemViewModel : ShopBaseViewModel,  IDragObjectDataProvider
	{
		public GameObject EmptyState;
		public GameObject FilledState;

		public Button BuyButton;
		public Text Count;

		public VOPrice SellPrice
		{
			get;
			private set;
		}

		private SellFromSlotItem _item;
		public SellFromSlotItem Item
		{
			get { return _item;}
			set
			{
				_item = value;
				Refresh();
			}
		}


		public Sprite Sprite
		{
			get { return Item.ShopItem.Icon; }
		}

		public object DragSource
		{
			// Drop targets receive this view model and reach the slot item through its Item
			// property.
			get { return (_item == null) ? null : this; }
		}

		public Transform DragObjectPosition
		{
			get { return gameObject.transform; }
		}

		public DragDropControle DragControle
		{
			get { return new DragDropControle(this){ ShouldScrollAtBorder = false}; }
		}

		public void ReturnToInventory()
		{
			SendMessageUpwards("ReturnSellItem", _item);
		}

		protected override void Init()
		{
			base.Init();
		}

		protected override void LateInit()
		{
			base.LateInit();
		}

		private void OnPaymentSuccess(PaymentSuccessMessage msg)
		{
			Refresh();
		}

		protected override void Refresh()
		{
			if (Item == null)
			{
				FilledState.SetActive(false);
				EmptyState.SetActive(true);
			}
			else
			{
                // This is the line total in the default currency, for example sell price 15 ×
                // amount 4 = 60. It must be set before base.Refresh, because GetPrices reads it.
                SellPrice = new VOPrice(Item.ShopItem.SellPrice * Item.Amount, Currency.Default);
				base.Refresh();
				FilledState.SetActive(true);
				EmptyState.SetActive(false);
				if (Count != null)
				{
					// The badge is only visible for more than one unit, but its text is always
					// updated.
					Count.transform.parent.gameObject.SetActive(Item.Amount > 1);
					Count.text = Item.Amount + "x";
				}
				Icon.sprite = Sprite;
				if (Name != null)
				{
					Name.text = Item.ShopItem.Translation;
				}
				if (Description != null)
				{
					Description.text = Item.ShopItem.DescriptionTranslation;
				}

			}
		}

		protected override IEnumerable<IBasePrice> GetPrices()
		{
			return new List<IBasePrice> { (IBasePrice) SellPrice };
		}
	}
}
