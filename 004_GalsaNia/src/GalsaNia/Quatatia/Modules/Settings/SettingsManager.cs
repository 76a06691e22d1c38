/*
 * A service that holds the current settings object, the device-local audio and camera preferences,
 * the avatar id list and the account web calls. The constructor reads volumes and the camera
 * choice from PlayerPrefs. Each setter stores its value and passes it to the audio manager or
 * publishes ChangeCameraAngleMessage. Assigning Settings publishes SettingsChangedMessage;
 * SaveSettings does that, runs SaveSettingsCommand and flushes PlayerPrefs. InitializeSelf
 * subscribes the change-password and delete-account result handlers, DeInitializeSelf removes
 * them, and the handlers turn results into popups on the bus.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings.Commands;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Sound;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Core.WebServices;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Settings
{
	public class SettingsManager : InitializableService, IGraphLoader, ISettingsManager
	{
		private SettingsService _service;
		private ILocalization _loca;
		/// <summary>
		/// Stays null until Load runs, so GetAvatars returns null before then.
		/// </summary>
		private List<string> _avatars;
		private ISettings _settings;
		private IMusicManager _musicManager;
		private ISoundManager _soundManager;
		private float _musicVolume;
		private float _sfxVolume;
		private bool _useAltCamera;

		public SettingsManager (SettingsService service, IMessageBus bus, ILocalization loca, ISoundManager soundManager, 
		                        IMusicManager musicManager) : base (bus)
		{
			_service = service;
			_loca = loca;
			_soundManager = soundManager;
			_musicManager = musicManager;
			// Defaults when no value is stored: music -12, effects 0, standard camera. The volumes
			// reach the audio managers in SoundConfig.Start, once it has handed them the mixer.
			_musicVolume = PlayerPrefs.HasKey ("music_volume")? PlayerPrefs.GetFloat ("music_volume") :-12;
			_sfxVolume = PlayerPrefs.HasKey ("sfx_volume")? PlayerPrefs.GetFloat ("sfx_volume"): 0;
			// The constructor goes through the property, so at startup it already publishes
			// ChangeCameraAngleMessage and writes the value back. bool.Parse reads the "True" or
			// "False" that the setter stores with ToString.
			UseAlternativeCamera = PlayerPrefs.HasKey("alt_camera")? bool.Parse(PlayerPrefs.GetString("alt_camera")) : false;
		}

		public ISettings Settings
		{
			get {
				return _settings;
			}
			set 
			{
				_settings = value;
				// Publishes on every assignment, even when the object is unchanged, and the
				// message carries the new object.
				_bus.Publish(new SettingsChangedMessage (this, Settings));
			}

		}

		public float MusicVolume
		{
			set
			{			
				_musicVolume = value;
				// The setter applies the value to the music manager at once and writes it to
				// PlayerPrefs; SaveSettings flushes it with PlayerPrefs.Save.
				_musicManager.MusicVolume = value;
				PlayerPrefs.SetFloat ("music_volume", value);
			}
			get
			{
				return _musicVolume;
			}
		}

		public float SFXVolume
		{
			get
			{
				return _sfxVolume;
			}
			set
			{
				_sfxVolume = value;
				// Same pattern as MusicVolume, for the sound manager and the "sfx_volume" key.
				_soundManager.SFXVolume = value;
				PlayerPrefs.SetFloat ("sfx_volume", value);
			}
		}

		public bool UseAlternativeCamera
		{
			get { return _useAltCamera; }
			set { 
				_useAltCamera = value; 
				_bus.Publish(new ChangeCameraAngleMessage(this, value));
				PlayerPrefs.SetString("alt_camera", value.ToString());
			}
		}

		#region implemented abstract members of InitializableService
		public override int PriorityNum {
			get {
				return 7;
			}
		}

		/// <summary>
		/// Removes exactly the four handlers that InitializeSelf adds.
		/// </summary>
		protected override void DeInitializeSelf ()
		{
			_service.changePassword.OnComplete -= changePassword_OnComplete;
			_service.changePassword.OnError -= changePassword_OnError;
			_service.deleteAccount.OnComplete -= deleteAccount_OnComplete;
			_service.deleteAccount.OnError -= deleteAccount_OnError;
			
		}

		protected override void InitializeSelf ()
		{
			_service.changePassword.OnComplete += changePassword_OnComplete;
			_service.changePassword.OnError += changePassword_OnError;
			_service.deleteAccount.OnComplete += deleteAccount_OnComplete;
			_service.deleteAccount.OnError += deleteAccount_OnError;

			// The initialized flag is set only after all four handlers are attached.
			IsInitializedSelf = true;
		}
		#endregion

		#region ISettingsManager implementation
		public void ChangeEmail (string newMail, string password)
		{
			_service.ChangeEmail (newMail, password);
		}
		public void ChangePassword (string oldPassword, string newPassword)
		{
			_service.ChangePassword (oldPassword, newPassword);
		}
		public void DeleteAccount (string password)
		{
			_service.DeleteAccount (password);
		}

		public void ChangeFriendFeatureEnabled(bool value)
		{
			// Settings must already be assigned. The same object is changed and then saved, so
			// listeners receive it through SettingsChangedMessage.
			Settings.AllowFriendRequests = value;
			SaveSettings (this.Settings);
		}
		public void SaveSettings(ISettings settings)
		{
			// Assigning first publishes SettingsChangedMessage and gives the command the new
			// object.
			Settings = settings;
			var command = new SaveSettingsCommand (Settings);
			command.Execute ();
			// Writes the PlayerPrefs volume and camera values to disk along with the settings
			// save.
			PlayerPrefs.Save ();
		}

		
		#endregion

		public IEnumerable<string> GetAvatars()
		{
			return _avatars;
		}

		#region IGraphLoader implementation
		public void Load (IGraphSerializer element)
		{
			// Load appends rather than replaces, so repeated loads pile up and keep duplicate ids;
			// a node without an id attribute adds an empty string.
			if(_avatars == null)
			{
				_avatars = new List<string> ();
			}
			var avatars = element.GetChildNodes("avatar");
			foreach (var avatar in avatars) 
			{
				_avatars.Add (avatar.GetAttribute("id", string.Empty));
			}
		}
		#endregion

		#region webservice callback
		private void changePassword_OnComplete (bool success)
		{
			// A false result means the server answered but refused the change; transport failures
			// go to changePassword_OnError instead.
			if(success)
			{
				_bus.Publish (new ShowTextMessage(this, _loca.GetString("popup_change_password_success_text"), 
				                                  _loca.GetString("popup_change_password_success_title"), "success"));
			}
			else 
			{
				_bus.Publish (new ShowErrorMessage(this, _loca.GetString ("popup_change_password_fail"), 
				                                   _loca.GetString ("popup_change_password_title")));
			}
		}
		
		private void deleteAccount_OnComplete (bool success)
		{
			if(success)
			{
				// After a successful delete, the only button is OK, which quits the application
				// through OnDeleteConfirmed.
				NotificationButton [] buttons = new NotificationButton[]
				{
					new NotificationButton(_loca.GetString("alert_button_ok"), OnDeleteConfirmed,NotificationButtonType.Blue)
				};

				_bus.Publish (new ShowTextMessage(this, _loca.GetString("popup_delete_account_success_text"), 
				                                  _loca.GetString("popup_delete_account_success_title"), "success", buttons, false));
			}
			else 
			{
				_bus.Publish (new ShowErrorMessage(this, _loca.GetString ("popup_delete_account_fail"), null));
			}
		}

		private void OnDeleteConfirmed(INotification not)
		{
			// Application.Quit has no effect when running in the Unity editor.
			Application.Quit();
		}
		
		private void changePassword_OnError (WebError error)
		{
			// Logs the web error text and shows the same failure popup as a refused change,
			// without a title.
			Logger.Log("[Settings]Change Password failed: " + error.message, LogLevel.ERROR);
			_bus.Publish (new ShowErrorMessage(this, _loca.GetString("popup_change_password_fail"), null));
		}

		private void deleteAccount_OnError (WebError error)
		{
			Logger.Log("[Settings]Delete account failed: " + error.message, LogLevel.ERROR);
			_bus.Publish (new ShowErrorMessage(this, _loca.GetString("popup_delete_account_fail"), null));
		}
		#endregion
	}
}
