/*
 * Payload for EatFoodNotification: the product to eat, a title and the OnConfirm callback that
 * receives the chosen amount. It always shows as an overlay with high priority.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Scripts.Components;

namespace GalsaNia.Quatatia.Modules.Energy.Notifications
{
    public class EatFoodNotificationData : INotificationData
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public IUserProduct Product {get; set;}
        public ConfirmEat OnConfirm { get; set; }
        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }
        public PopupPriority Priority { get { return PopupPriority.PRIORITY_HIGH; } }
        public PopupFlag PopupFlags { get; set; }

    }
}
