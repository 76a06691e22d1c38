/*
 * Settings record. Newtonsoft.Json maps each property to the snake_case key in its JsonProperty,
 * so changing one of those strings changes the stored or sent field name. SoundVolume and
 * MusicVolume here are separate from the volumes SettingsManager keeps in PlayerPrefs.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Settings
{
	public class Settings : ISettings
	{
		[JsonProperty ("avatar_id")]
		public string AvatarId
		{
			get;
			set;
		}
		[JsonProperty ("sound_enabled")]
		public bool SoundEnabled
		{
			get;
			set;
		}
		[JsonProperty ("music_enabled")]
		public bool MusicEnabled
		{
			get;
			set;
		}
		[JsonProperty ("sound_volume")]
		public float SoundVolume
		{
			get;
			set;
		}
		[JsonProperty ("music_volume")]
		public float MusicVolume
		{
			get;
			set;
		}
		[JsonProperty ("graphic_settings_animations_off")]
		public bool AnimationsDisabled
		{
			get;
			set;
		}
		[JsonProperty ("invite_enabled")]
		public bool AllowFriendRequests
		{
			get;
			set;
		}
		[JsonProperty ("popup_notification_filter")]
		public NotificationFilter PopupNotificationFilterLevel
		{
			get;
			set;
		}
		[JsonProperty ("username_validated")]
		public bool UsernameValidated
		{
			get;
			set;
		}
		[JsonProperty ("show_ingame_infos")]
		public bool ShowIngameInfos
		{
			get;
			set;
		}
	}
}
