/*
 * Player-editable settings as plain get/set properties; PopupNotificationFilterLevel is a flags
 * value that can hold several NotificationFilter bits at once.
 */
namespace GalsaNia.Quatatia.Modules.Settings
{
    public interface ISettings
    {
        string AvatarId { get; set; }
        bool SoundEnabled { get; set; }
        bool MusicEnabled { get; set; }
        bool AnimationsDisabled { get; set; }

        bool AllowFriendRequests { get; set; }
        NotificationFilter PopupNotificationFilterLevel { get; set; }
        bool UsernameValidated { get; set; }
        bool ShowIngameInfos { get; set; }
    }
}
