/*
 * Lists the shop items a given seller offers and turns clicks into purchases or sale popups. Init
 * filters the shop's items by the window action's SellerId, sorts them with a comparer that
 * subclasses can swap, marks each one locked or unlocked, and hands them to a swipe list. The
 * swipe list then calls UpdateItem and ResetItem as its entries are bound and recycled.
 * GetLockedState holds the one rule for availability. The window uses it when it builds the list,
 * binds a row and receives a BuyItemMessage, so a locked item is never passed on to
 * ShopManager.HandleSale.
 */
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Shop.Messages;
using GalsaNia.Quatatia.Modules.Shop.Notifications;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Social.Commands;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{

public class ShopWindow : BaseWindow<ShopWindowAction>
{
	public SwipeListConfig BuySwipeListConfig;
	
	public Text Title;
	
	public GameObject BuyList;
	public GameObject BuyListPager;
	
	private SwipeListContentProvider<ShopItemViewModel, IShopItem> _buyPageContentProvider;
	private IShopManager _shop;

	protected IEnumerable<IShopItem> _buyItems;
	
	IBalanceProvider _balance;
	IInventoryManager _inventory;
	IProductManager _productManager;
	IUserLevelProvider _levelProvider;

    public override void OnAwake()
	{
		base.OnAwake();
		// The null check makes a repeated awake keep the provider it already has, with its
		// delegates still wired, instead of building a new one.
		if (_buyPageContentProvider == null)
		{
			_buyPageContentProvider = new SwipeListContentProvider<ShopItemViewModel, IShopItem>(BuySwipeListConfig){UpdateDelegate = UpdateItem, ResetDelegate = ResetItem};
		}
	}

	protected override void registerServices()
	{
		base.registerServices();
		_shop = _serviceLocator.GetService<IShopManager>();
		_balance = _serviceLocator.GetService<IBalanceProvider>();
		_inventory = _serviceLocator.GetService<IInventoryManager>();
		_productManager = _serviceLocator.GetService<IProductManager>();
		_levelProvider = _serviceLocator.GetService<IUserLevelProvider>();
	}

	public virtual void ShowBuyList()
	{
		Title.text = Loca.Get("shop_window_title");
		BuyList.SetActive(true);
	}

	protected override void Init()
	{
		base.Init();

		var comparer = GetShopComparer();
		// Where and OrderBy are deferred, so _buyItems is a query and not a list. Each enumeration
		// of it calls _shop.GetItems() again and filters and sorts the result again.
		_buyItems = _shop.GetItems()
				.Where(e => e.ValidSellers.Contains(_windowAction.SellerId))
				.OrderBy(e => e,comparer);

		foreach (var item in _buyItems)
		{
			// Any reason other than Unlocked counts as locked.
			item.Locked = !(GetLockedState(item) == ShopItemLockedReason.Unlocked);
		}
		_buyPageContentProvider.UpdateData(_buyItems, false);

		BuySwipeListConfig.UpdateDataProvider(_buyPageContentProvider);

		ShowBuyList();

		// The subscription is handed to the cleanup list, so it ends when the window cleans up
		// rather than staying on the bus.
		AddSubscribtionForCleanup(
				_bus.Subscribe<BuyItemMessage>(OnBuyItemMessage));
	}
	
	virtual protected IComparer<IShopItem> GetShopComparer()
	{
		return new ShopItemComparer();
	}
	
	private void OnBuyItemMessage(BuyItemMessage obj)
	{
		// The lock state is checked again when the buy message arrives. A locked item is ignored
		// without any feedback.
		ShopItemLockedReason reason = GetLockedState(obj.Item);
		
		if(reason == ShopItemLockedReason.Unlocked)
		{
			OnBuyItemClicked (obj.Item);
		}

	}

	public void OnBuyItemClicked(IShopItem item)
	{
		// The item's own price is passed, and no limit is given, so HandleSale uses its default of
		// int.MaxValue and caps only by balance and inventory space.
		_shop.HandleSale(item,_windowAction.SellerId, item.Price);
	}

	public void DropSellItem(IInventorySlot slot)
	{
		if (slot.Item.HasExtensionData<Items.Equipment.Tools.IRepearable>())
		{
			float item_curr_durability = slot.Item.GetExtensionData<Items.Equipment.Tools.IRepearable>().Durability;
			int item_max_durability = slot.Item.ProductTemplate.GetExtensionData<Items.Equipment.Tools.IRepearableTemplate>().Durability;
			// Worn items can't be sold. With a durability of 7.6 out of a template maximum of 10,
			// the sale stops here, and the popup shows "7" because the cast to int truncates.
			if (item_curr_durability < item_max_durability)
			{
				_bus.Publish( new ShowTextMessage(this, Loca.Get("popup_may_not_sell_damaged_items_text", "durability", ((int) item_curr_durability) + string.Empty, "maxDurability", item_max_durability + string.Empty), Loca.Get("popup_may_not_sell_damaged_items_title"),"fehlt"));
				
				return;
			}
		}

		// Nothing is sold yet. The popup calls OnSellConfirmed with the chosen item, amount and
		// slot once the player confirms.
		SellFromSlotNotificationData notificationData = new SellFromSlotNotificationData() {
			Slot = slot,
			ExcecutionCommand = OnSellConfirmed
		};
		
		_bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(SellFromSlotNotification), new NotificationButton[0], notificationData)));
	}

	private void OnSellConfirmed(IShopItem item, uint amount, IInventorySlot slot)
	{
		// The single sale is wrapped in a one-element array, because SellFromSlot takes a batch.
		_shop.SellFromSlot(new []
				{
					new SellFromSlotItem
					{	
						ShopItem = item, 
						Amount = amount,
						InventorySlot = slot
					}
				});
	}

	ShopItemLockedReason GetLockedState(IShopItem data)
	{
		// The checks run in a fixed order, and only the first match is reported. At window stage
		// 0, an item of stage 1 reports NoHouse even when the level is also too low. An item of
		// stage 2 falls through to MinLevel or UpgradeRequired.
		if (_windowAction.UpgradeStage == 0 && data.UpgradeStage == 1)
		{
			return ShopItemLockedReason.NoHouse;
		}
		if (data.MinLevel > _levelProvider.Level.Level)
		{
			return ShopItemLockedReason.MinLevel;
		}
		if (data.UpgradeStage > _windowAction.UpgradeStage)
		{
			return ShopItemLockedReason.UpgradeRequired;
		}
		
		return ShopItemLockedReason.Unlocked;
	}

	virtual protected void UpdateItem(ShopItemViewModel vm, IShopItem data, int index)
	{
		vm.Item = data;

		ShopItemLockedReason reason = GetLockedState(data);

		if(reason != ShopItemLockedReason.Unlocked)
		{
			vm.Lock(reason);
		}
		else
		{
			vm.Unlock();
		}

		// The view model's state is written back to the data, so the item's Locked flag matches
		// what the row shows.
		data.Locked = vm.Locked;

	}

	virtual protected void ResetItem(ShopItemViewModel vm, int index)
	{
		// Clearing Item makes ShopItemToolTipTrigger.MayTrigger return false for a recycled row.
		vm.Item = null;
	}
	
	public override void OnClosed()
	{
		base.OnClosed();
		
	}

}

}
