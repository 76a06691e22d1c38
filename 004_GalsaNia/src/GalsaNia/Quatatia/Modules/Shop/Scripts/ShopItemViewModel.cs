/*
 * The view for one buyable item in the shop. Setting Item refreshes the display: the empty state
 * when there is no item, otherwise icon, texts and the item's single listed price. A
 * PaymentSuccessMessage subscription triggers the same refresh. Lock and Unlock toggle the buy
 * button and lock icons, and LateInit decides the "new" badge. The view acts as a drag source for
 * the item and reports clicks upward as "OnBuyItemClicked".
 */
using System.Collections.Generic;
using GalsaNia.Code.Scripts.DebugOnScreen;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using Text = UnityEngine.UI.Text;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
	public class ShopItemViewModel : ShopBaseViewModel, IDebugOnScreenProvider, IDragObjectDataProvider
	{
		public GameObject EmptyState;
		public GameObject FilledState;

		public Text LevelLabel;
		public Image LockIconLevel;
		public Image LockIconUpgrade;
		public Button BuyButton;
		public Text Count;
		public Image NewIcon;

		private bool _locked;
		public bool Locked
		{
			get { return _locked; }
		}


		private ShopItemLockedReason _lockedReason;
		public ShopItemLockedReason LockedReason
		{
			get { return _lockedReason; }
		}

		private IShopItem _item;
		public IShopItem Item
		{
			get { return _item; }
			set
			{
				_item = value;
				Refresh();
			}
		}

		public Sprite Sprite
		{
			get { return Item.Icon; }
		}

		public object DragSource
		{
			// The drag carries the shop item itself, unlike ShopSellItemViewModel, which drags the
			// view model.
			get { return (Item != null) ? Item : null; }
		}

		public Transform DragObjectPosition
		{
			get { return gameObject.transform; }
		}

		public DragDropControle DragControle
		{
			get { return new DragDropControle(this) { ShouldScrollAtBorder = false }; }
		}

		public void ItemSelected()
		{
			SendMessageUpwards("OnBuyItemClicked", _item);
		}

		protected override void Init()
		{
			base.Init();
			// Registered for cleanup, so the subscription ends with the view. Any payment success
			// refreshes this entry, not only payments for this item.
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage>(OnPaymentSuccess));
		}

		protected override void LateInit()
		{
			base.LateInit();
			ShowNewIcon();
		}

		private void ShowNewIcon()
		{
			if (NewIcon != null)
			{
				ILevel userLevel = _serviceLocator.GetService<IUserLevelProvider>().Level;
				// The badge shows only for items unlocking exactly at the user's level: MinLevel 7
				// shows at user level 7 but not at 8. A Lock call after this does not touch the
				// badge.
				if (_item != null && _item.MinLevel == userLevel.Level && !Locked)
				{
					NewIcon.GetComponentInChildren<Text>().text = Loca.Get("item_new");
					NewIcon.gameObject.SetActive(true);
				}
				else
				{
					NewIcon.gameObject.SetActive(false);
				}
			}
		}

		private void OnPaymentSuccess(PaymentSuccessMessage msg)
		{
			Refresh();
		}

		protected override void Refresh()
		{
			// With no item, base.Refresh is skipped, so the price list keeps its previous rows.
			if (Item == null)
			{
				FilledState.SetActive(false);
				EmptyState.SetActive(true);
			}
			else
			{
				base.Refresh();
				FilledState.SetActive(true);
				EmptyState.SetActive(false);
				Icon.sprite = Item.Icon;
				if (Name != null)
				{
					Name.text = Item.Translation;
				}
				if (Description != null)
				{
					Description.text = Item.DescriptionTranslation;
				}



			}

		}

		public void Lock(ShopItemLockedReason reason)
		{
			_locked = true;
			_lockedReason = reason;
			BuyButton.interactable = false;
			// Any reason other than MinLevel shows the upgrade lock icon.
			if (reason == ShopItemLockedReason.MinLevel)
			{
				LockIconLevel.gameObject.SetActiveWithCheck(true);
				LockIconUpgrade.gameObject.SetActiveWithCheck(false);
			}
			else
			{
				LockIconLevel.gameObject.SetActiveWithCheck(false);
				LockIconUpgrade.gameObject.SetActiveWithCheck(true);
			}

			// The level label is set for every lock reason; Item must be non-null here.
			LevelLabel.text = Item.MinLevel.ToString();
		}

		/// <summary>
		/// _lockedReason and LevelLabel are left as they were.
		/// </summary>
		public void Unlock()
		{
			_locked = false;
			BuyButton.interactable = true;
			LockIconLevel.gameObject.SetActiveWithCheck(false);
			LockIconUpgrade.gameObject.SetActiveWithCheck(false);
		}


		protected override IEnumerable<IBasePrice> GetPrices()
		{
			return new List<IBasePrice> { Item.Price };
		}

		public string GetInfo()
		{
			if (_item != null)
			{
				// Sellers are joined with commas, or "-" when ValidSellers is null.
				return string.Format("Level:{0}\nSellers:{1}", _item.MinLevel, _item.ValidSellers != null ? string.Join(",", _item.ValidSellers.ToArray()) : "-");
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
