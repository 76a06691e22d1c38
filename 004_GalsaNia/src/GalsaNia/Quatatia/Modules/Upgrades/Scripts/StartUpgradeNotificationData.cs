/*
 * Input for StartUpgradeNotification: the template, module and builder to start with, always shown
 * as an overlay at normal priority.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;

namespace GalsaNia.Quatatia.Modules.Upgrades.Scripts
{
    public class StartUpgradeNotificationData : INotificationData
    {

        public string Title { get; set; }
        public string Content { get; set; }
        public VOUpgradeTemplate Upgrade { get; set; }
        public UpgradeModule UpgradeModule { get; set; }
        public VillagerBuilderModule Builder { get; set; }
        public WindowMode WindowMode { get { return WindowMode.ShowOverlay; } }
        public PopupPriority Priority { get { return PopupPriority.PRIORITY_NORMAL; } }
        public PopupFlag PopupFlags { get; set; }
    }
}
