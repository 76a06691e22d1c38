/*
 * Main-menu button handlers that each publish one request on the message bus. Most send a Navigate
 * to show a window for the bank, warehouse, tasks, minimap, friends or system log; the imprint
 * button sends a popup instead.
 */
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.SystemLog.Scripts;

public class MenuButtons : MonoBehaviour {
    
    protected IMessageBus _bus;
    
    
	// Use this for initialization
	void Awake () {
        // Runs once when the object awakes, so the service locator must already hold an
        // IMessageBus at that point.
        _bus = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IMessageBus>();
	}

    public void ShowBank() {
        // The bank uses WindowMode.ShowBalance alone, without the overlay flag the other windows
        // pass.
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.ShowBalance));
    }

    public void ShowWarehouse() {
        // WindowMode values are combined with |, so the warehouse asks for overlay and inventory
        // display in one request.
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(WarehouseWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowInventory));
    }

    public void ShowTaskWindow() {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(TaskWindow), NavigateAction.Show, WindowMode.ShowOverlay));
    }

    public void ShowMiniMap() {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(MinimapWindow), NavigateAction.Show, WindowMode.ShowOverlay));
    }

    public void ShowFriends() {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(FriendsWindow), NavigateAction.Show, WindowMode.ShowOverlay));
    }

    public void ShowSystemLog() {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(SystemLogWindow), NavigateAction.Show, WindowMode.ShowOverlay));
    }

    public void ShowImprint() {
        // The popup has an empty button array and a default StandardNotificationData, so it
        // carries no buttons of its own.
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(ImprintNotification), new NotificationButton[0], new StandardNotificationData())));
    }
}
