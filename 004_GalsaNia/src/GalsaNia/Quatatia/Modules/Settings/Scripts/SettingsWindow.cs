/*
 * The settings window. registerServices fetches the managers and OnAwake creates the avatar swipe
 * list. Init depends on both: it reads the current settings, sets up the log-scale volume sliders,
 * fills the avatar list and starts a coroutine that marks the chosen avatar one frame later.
 * Volume and camera handlers write to the settings manager at once, and the sound and music
 * toggles change the in-memory settings object. The chosen avatar stays in _selectedAvatarId until
 * DeInit writes it back and saves. Delete account, user info and game settings popups go out as
 * ShowPopupMessage on the bus, with callbacks into this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class SettingsWindow : BaseWindow
	{
		public Slider SoundSlider;
		public Slider MusicSlider;
		public Text SoundText;
		public Text MusicText;
		public Toggle AltCameraToggle;
		public SwipeListConfig SwipeListConfig;

		/// <summary>
		/// Swipe list that shows one AvatarViewModel per avatar id string.
		/// </summary>
		private SwipeListContentProvider<AvatarViewModel, string> _pageContentProvider;

		private ISettingsManager _settingsManager;
		private ISettings _settings;
		private ILocalization _loca;
		private IUserManager _userManager;
		private IUser _user;
		/// <summary>
		/// The avatar picked in this window; it reaches _settings only in DeInit.
		/// </summary>
		private string _selectedAvatarId;
		private ISoundManager _soundManager;
		private IMusicManager _musicManager;

		public override void OnAwake ()
		{
			base.OnAwake ();
			// The guard keeps the provider and its delegates to a single instance if OnAwake runs
			// again.
			if(_pageContentProvider == null)
			{
				_pageContentProvider = new SwipeListContentProvider<AvatarViewModel, string>(SwipeListConfig)
				{
					UpdateDelegate = UpdateAvatar,
					ResetDelegate = ResetAvatar
				};
			}
		}

		protected override void Init ()
		{
			base.Init ();
			
			_settings = _settingsManager.Settings;
			_user = _userManager.User;
			this._selectedAvatarId = _settings.AvatarId;
			
			
			// Sliders run from -log10(80), about -1.903, up to 0. The handlers map a slider value
			// v to the stored volume -10^|v|, so the ends give -80 and -1.
			SoundSlider.minValue = -(float)Math.Log10 (80);
			SoundSlider.maxValue = 0;
			MusicSlider.minValue = -(float)Math.Log10 (80);
			MusicSlider.maxValue = 0;
			
			RefreshSettings ();
			LoadAvatars ();
			// The coroutine waits until the end of the frame before it reads the list's
			// components, then marks the selection and scrolls to it.
			StartCoroutine (SelectAvatar ());
		}

		private IEnumerator SelectAvatar()
		{
			yield return new WaitForEndOfFrame();	
			var avatars = _pageContentProvider.GetComponents();
			foreach (var avatar in avatars) 
			{
				avatar.CurrentAvatarId = this._selectedAvatarId;
			}
			// Only a non-empty id triggers the jump, which uses FindData to locate the matching
			// entry.
			if(_selectedAvatarId != string.Empty)
			{
				_pageContentProvider.JumpToItem(FindData);
			}
		}
		
		protected override void DeInit ()
		{
			base.DeInit ();
			// Saving here also stores any toggle or game settings changes made to _settings while
			// the window was open. SaveSettings publishes SettingsChangedMessage and runs the save
			// command.
			_settings.AvatarId = _selectedAvatarId;
			_settingsManager.SaveSettings (_settings);

		}

		private void LoadAvatars()
		{
			// GetAvatars returns the ids that SettingsManager.Load collected; the config is then
			// given the filled provider.
			_pageContentProvider.UpdateData(_settingsManager.GetAvatars(), false);
			SwipeListConfig.UpdateDataProvider (_pageContentProvider);
		}
		
		/// <summary>
		/// Predicate for JumpToItem: it matches the entry whose id equals the current selection.
		/// </summary>
		public bool FindData(string data)
		{
			return data == _selectedAvatarId;
		}
		
		/// <summary>
		/// Binds a pooled view to an id. Setting Avatar first runs Refresh for the new id, and then
		/// the highlight is recomputed against the selection.
		/// </summary>
		private void UpdateAvatar(AvatarViewModel vm, string data, int index)
		{
			vm.Avatar = data;	
			vm.CurrentAvatarId = this._selectedAvatarId;
		}
		
		/// <summary>
		/// Clearing to null makes the view show its empty state.
		/// </summary>
		private void ResetAvatar(AvatarViewModel vm, int index)
		{
			vm.Avatar = null;
		}

		protected override void registerServices ()
		{
			base.registerServices ();
			_settingsManager = _serviceLocator.GetService<ISettingsManager>();
			_userManager = _serviceLocator.GetService<IUserManager>();
			_loca = _serviceLocator.GetService<ILocalization>();
			_soundManager = _serviceLocator.GetService<ISoundManager>();
			_musicManager = _serviceLocator.GetService<IMusicManager>();
		}

		public void OnDeleteAccount()
		{
			NotificationButton [] buttons = new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_delete"), OnDeleteAccountClosed,NotificationButtonType.Blue),
				new NotificationButton(_loca.GetString("alert_button_cancel"), null,NotificationButtonType.Blue)
			};

			// The popup type is DeleteAccountNotification, so the popup shown has the password
			// field that OnDeleteAccountClosed reads.
			_bus.Publish (new ShowPopupMessage(this, new NotificationConfig(typeof(DeleteAccountNotification), buttons, new StandardNotificationData()
				{Title = Loca.Get("popup_delete_user_title"), Content = Loca.Get("popup_delete_user_content")})));	
		}

		public void OnShowUserInfo()
		{

			NotificationButton [] buttons = new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue)
			};
			
			// The data is left empty because GameInfoNotification fills itself from the user and
			// version.
			_bus.Publish (new ShowPopupMessage(this, new NotificationConfig(typeof(GameInfoNotification), buttons, new StandardNotificationData())));	
		}
		
		public void OnAGB()
		{
			Application.OpenURL("https://www.publisher.example/terms");
		}

		/// <summary>
		/// Changes only the in-memory settings; the change is persisted when DeInit saves.
		/// </summary>
		public void OnSoundToggleChanged(bool isOn)
		{
			_settings.SoundEnabled = isOn;
		}
		
		public void OnMusicToggleChanged(bool isOn)
		{
			_settings.MusicEnabled = isOn;
		}
		
		public void OnSoundVolumeChanged(float volume)
		{
			// Worked example: a slider value of -1 gives |v| = 1, so the stored volume is -10^1 =
			// -10; a value of 0 gives -1.
			volume = Math.Abs(volume);
			var convertedVolume = (float)-Math.Pow(10, volume);
			_settingsManager.SFXVolume = convertedVolume;
			RefreshSoundText();
			// The button sound plays after the new effects volume has been applied.
			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("button");
		}
		
		public void OnMusicVolumeChanged(float volume)
		{
			volume = Math.Abs(volume);
			var convertedVolume = (float)-Math.Pow(10, volume);
			_settingsManager.MusicVolume = convertedVolume;
			RefreshMusicText();
		}

		public void ToggleCamera(bool useAltCamera)
		{
			// The manager stores the choice in PlayerPrefs and publishes ChangeCameraAngleMessage.
			_settingsManager.UseAlternativeCamera = useAltCamera;
		}

		public void OnGameSettingsClicked()
		{
			NotificationButton [] buttons = new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_save"), OnSaveSettings, NotificationButtonType.Blue),
				new NotificationButton(_loca.GetString("alert_button_cancel"), null, NotificationButtonType.Blue)
			};
			// The popup gets the same _settings object to read from. Save copies the toggles back
			// through OnSaveSettings, and cancel has no callback, so it changes nothing.
			_bus.Publish (new ShowPopupMessage(this, new NotificationConfig(typeof(GameSettingsNotification), buttons, new GameSettingsNotificationData()
				{Title=Loca.Get("game_settings_title"), Settings = _settings})));	
		}

		/// <summary>
		/// Updates the highlight on every list view so only the matching avatar shows as selected.
		/// The choice is saved only in DeInit.
		/// </summary>
		public void OnAvatarSelected(AvatarViewModel vm)
		{
			_selectedAvatarId = vm.Avatar;
			var avatars = _pageContentProvider.GetComponents();
			foreach (var avatar in avatars) 
			{
				avatar.CurrentAvatarId = this._selectedAvatarId;
			}
		}

		private void RefreshSettings()
		{
			// This inverts the handler mapping: a stored -12 gives a slider value of -log10(12),
			// about -1.079.
			SoundSlider.value = -(float)Math.Log10(Math.Abs(_settingsManager.SFXVolume));
			MusicSlider.value = -(float)Math.Log10(Math.Abs(_settingsManager.MusicVolume));
			AltCameraToggle.isOn = _settingsManager.UseAlternativeCamera;
			RefreshMusicText();
			RefreshSoundText();
		}

		private void RefreshSoundText()
		{
			// The text shows how far the slider sits from the low end as a percentage: a value of
			// -1.079 gives (1 - 1.079/1.903) * 100, about 43%; 0 gives 100%, and the minimum gives
			// 0%.
			SoundText.text = ((int)((1 - Math.Abs (SoundSlider.value) / Math.Log10 (80)) * 100)) + "%";
		}

		private void RefreshMusicText()
		{
			MusicText.text = ((int)((1 - Math.Abs (MusicSlider.value) / Math.Log10 (80)) * 100)) + "%";
		}

		private void OnSaveSettings(INotification not)
		{
			// The callback comes from the GameSettingsNotification popup opened in
			// OnGameSettingsClicked. The values are stored in memory only, until DeInit saves.
			var settingsNoti = not as GameSettingsNotification;
			_settings.AnimationsDisabled = !settingsNoti.Animations.isOn;
			// An unchecked box sets ReadyToPlay, so any other filter level set earlier is
			// replaced.
			_settings.PopupNotificationFilterLevel = settingsNoti.BlockMiniquests.isOn? NotificationFilter.Miniquests : NotificationFilter.ReadyToPlay;
			_settings.AllowFriendRequests = !settingsNoti.BlockInvites.isOn;
		}

		/// <summary>
		/// Runs when the delete button is chosen in the confirmation popup, with the password typed
		/// there. Cancel has no callback.
		/// </summary>
		private void OnDeleteAccountClosed(INotification not)
		{
			// Sends the typed password and closes the window without waiting; success or failure
			// is reported later by SettingsManager's web callbacks.
			_settingsManager.DeleteAccount (((DeleteAccountNotification)not).Password.text);
			OnCloseClicked ();
		}
	}
}
