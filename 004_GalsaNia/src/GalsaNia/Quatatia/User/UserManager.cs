/*
 * Client-side account service built on UserService. The constructor wires each remote call's
 * completion and error events to handlers here and builds the login data sent with every login.
 * InitializeSelf starts a loading step and requests the user. getUser_OnComplete stores the user,
 * syncs the clock offset, settings and friend slots, publishes the result and marks the service
 * initialized. Login sets _isDeviceUser to true and both ValidateLogin overloads set it to false;
 * DeleteUser later reads it. A successful login result registers this manager with the
 * ParkSimulator and publishes UserLoggedInMessage.
 */
using System;
using GalsaNia.Core;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.User.Commands;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Park.EntityModules;
using Alvario.Languages;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.User
{
	public class UserManager : InitializableService, ISimulationListener, IUserFriendsInfo, IUserManager
	{
		private int _maxFriendSlots;

		/// <summary>
		/// Filled from the user response through SetUserFriendInfos.
		/// </summary>
		public int MaxFriendSlots
		{
			get
			{
				return _maxFriendSlots;
			}
			set
			{
				_maxFriendSlots = value;
			}
		}
		
		public override int PriorityNum { get { return 1;} }
		
		/// <summary>
		/// Integer result codes of the login calls. getLoginMessage has no case for
		/// FAILURE_UNCATEGORIZED, so -4 gets the unknown-error text.
		/// </summary>
		const int FAILURE = 0, 
					FAILURE_IDENTITY_NOT_FOUND = -1, 
					FAILURE_IDENTITY_AMBIGUOUS = -2, 
					FAILURE_CREDENTIAL_INVALID = -3,
					FAILURE_UNCATEGORIZED = -4;
		const int SUCCESS = 1;

		/// <summary>
		/// Appended to the version and platform before hashing in ValidateVersion.
		/// </summary>
		const string GAME_VERSION_SALT = "GAME_VERSION_SALT_PLACEHOLDER";

		private UserService            _userService;
		private IUser user; 
		private ISettingsManager       _settingsManager;
		private ParkSimulator          _parkSimulator;

		private ClientLoginData _loginData;

		/// <summary>
		/// Records which login path was used last, so DeleteUser can send the matching identifier.
		/// </summary>
		private bool   _isDeviceUser = false;

		/// <summary>
		/// loginAction and validateLogin share one completion handler because both return the same
		/// int? result codes. Errors from the wired calls only reach onError.
		/// </summary>
		public UserManager( UserService userService, IMessageBus messageBus, ISettingsManager settingsManager ) : base( messageBus )
		{
			_userService = userService;

			_userService.loginAction.OnComplete += this.validateLogin_OnComplete;
			_userService.loginAction.OnError += this.onError;

			_userService.validateVersion.OnComplete += this.validateVersion_OnComplete;
			_userService.validateVersion.OnError += this.onError;

			_userService.validateLogin.OnComplete += this.validateLogin_OnComplete;
			_userService.validateLogin.OnError += this.onError;

			_userService.getUser.OnComplete += getUser_OnComplete;
			_userService.getUser.OnError += onError;			

			_userService.changeUserName.OnComplete += changeUserName_OnComplete;
			_userService.changeUserName.OnError += onError;

			_userService.deleteUser.OnComplete += deleteUser_OnComplete;
			_userService.deleteUser.OnError += onError;

			_settingsManager = settingsManager;

			// Built once and reused. It is sent with every login, and its Platform string also
			// feeds the version hash.
			_loginData = new ClientLoginData()
			{
				ClientVersion = Bootstrap.GameVersion.ToString(),
				Language = LanguageHelper.GetLanguageCode( Application.systemLanguage ),
				Platform = Application.platform.ToString()
			};

			userService.getAllUsers.OnComplete += getAllUsers_OnComplete;

			LoadingMonitor.RegisterGeneralLoadingObject();
		}

		protected override void DeInitializeSelf()
		{
			
		}

		protected override void InitializeSelf()
		{
			// Announces a one-step loading phase. The service becomes initialized only when
			// getUser completes, not here.
			_bus.Publish( new LoadingStartEvent( this, LoadingType.User, 1 ) );
			_userService.GetUser();
		}

		public void AdvanceSimulation( ParkState state )
		{
			
		}

		public void UpdateSimulation()
		{
			
		}

		public void DeleteUser()
		{
			// A device user is deleted by the same salted device identifier that Login sends.
			// Otherwise the identifier defaults to null.
			if ( _isDeviceUser )
				_userService.DeleteUser( EncodingUtils.GetUniqueDeviceIdentifier( true, "DEVICE_ID_SALT_PLACEHOLDER" ) );
			else
				_userService.DeleteUser();
		}

		public void Login()
		{
			_isDeviceUser = true;

			_userService.LoginAction( EncodingUtils.GetUniqueDeviceIdentifier( true, "DEVICE_ID_SALT_PLACEHOLDER" ), _loginData );
		}

		public void ValidateLogin( string username, string password )
		{
			_isDeviceUser = false;
			_userService.ValidateLogin( username, password, _loginData );
		}

		/// <summary>
		/// Uses the same loginAction call as device login but with a caller-supplied identifier,
		/// and marks the user as non-device so DeleteUser sends no identifier.
		/// </summary>
		public void ValidateLogin( string identifier )
		{
			_isDeviceUser = false;
			_userService.LoginAction( identifier, _loginData );
		}

		public void ValidateVersion( Version gameVersion )
		{
			// Hashes the version text, the platform and the salt joined together. For example,
			// version 1.2.3 on "Android" hashes "1.2.3Android" followed by the salt. The build
			// argument is sent empty, and the answer arrives in validateVersion_OnComplete.
			_userService.ValidateVersion( EncodingUtils.GetMd5Sum( gameVersion + _loginData.Platform + GAME_VERSION_SALT ), string.Empty, _loginData.Platform );
		}

		/// <summary>
		/// Maps a login result code to a fixed German log text. For example, -3 gives the
		/// wrong-username-or-password text, while null or any unlisted code falls through to the
		/// unknown-error text.
		/// </summary>
		string getLoginMessage( int? response )
		{
			if( response != null )
			{
				switch( (int)response )
				{
					case FAILURE:
						return "Login: Fehler beim Login";
					case FAILURE_IDENTITY_NOT_FOUND:
						return "Login: User nicht gefunden";
					case FAILURE_IDENTITY_AMBIGUOUS:
						return "Login: User nicht eindeutig";
					case FAILURE_CREDENTIAL_INVALID:
						return "Login: Falscher Username oder Passwort";
				}
			}

			return "Login: Unbekannter Fehler";
		}

		public IUser User
		{
			get { return user; }
		}

		/// <summary>
		/// Copies only the slot count. getUser_OnComplete passes the GetUserResponse itself here.
		/// </summary>
		public void SetUserFriendInfos( IUserFriendsInfo userFriendInfos )
		{
			_maxFriendSlots = userFriendInfos.MaxFriendSlots;
		}
		
		public void ChangeUserName(string newName)
		{
			var cmd = new ChangeUserNameCommand( this, _settingsManager, newName );
			cmd.Execute();
			
			Core.Service.ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
		}

		public void GetAllUsers()
		{
			_userService.GetAllUsers();
		}

		/// <summary>
		/// Reports progress for both the user and the special initial loading phases before any
		/// other processing.
		/// </summary>
		void getUser_OnComplete( GetUserResponse response )
		{
			_bus.Publish( new LoadingProgressEvent( this, LoadingType.User, 1, 0f ) );
			_bus.Publish( new LoadingProgressEvent( this, LoadingType.SpecialInitialLoad, 1, 0f ) );

			user = response;
			// MinValue means the response carried no server time, so the existing offset is kept.
			// Otherwise, a client UTC clock 5 seconds ahead of the server stores +5 seconds.
			if( DateTime.MinValue != response.ServerTime )
			{
				DateUtils.ClientServerTimeDiff = DateTime.UtcNow.Subtract( response.ServerTime );
			}

			_settingsManager.Settings = response.Settings;

			SetUserFriendInfos( response );

			this._bus.Publish( new UserDataReceivedMessage( this, response ) );
			// Settings are replaced before both messages go out, so subscribers read the new
			// settings.
			this._bus.Publish( new SettingsChangedMessage( this, response.Settings ) );
			
			Payment.Store.MobileAppTrackingManager.Track( response.FinishedIntro );

			// The advisor's combat data is given a fixed object id and icon name on every user
			// load.
			response.Advisor.CombatData.GameObjectId = "combatant_advisor";
			response.Advisor.CombatData.IconName = "icon_char_advisor";

			// IsInitializedSelf is set only while the service is not yet initialized.
			if ( this.IsInitialized == false )
				IsInitializedSelf = true;
		}

		/// <summary>
		/// Errors are only logged, with no retry or state change.
		/// </summary>
		void onError( WebError error )
		{
			Core.Utils.WebLogger.Log( error );
		}

		void validateVersion_OnComplete( bool response )
		{
			_bus.Publish( new GameVersionValidatedMessage( this, response ) );
		}

		void validateLogin_OnComplete( int? response )
		{
			// The int? result is compared with 1, so a null result takes the failure branch and
			// logs the unknown-error text.
			if( response == SUCCESS )
			{
				Logger.Log( "Du bist jetzt eingeloggt!", Core.Utils.LogLevel.DEBUG );

				// ParkSimulator is resolved at login time rather than in the constructor, so it
				// must be registered with the locator by then.
				_parkSimulator = Core.Service.ServiceLocator.Instance.GetService<ParkSimulator>();
				_parkSimulator.RegisterSimulationListener( this );
				_bus.Publish( new UserLoggedInMessage( this ) );

				Logger.Log( "Login time: " + Time.realtimeSinceStartup, Core.Utils.LogLevel.DEBUG );
			}
			else
			{
				Logger.Log( getLoginMessage( response ), Core.Utils.LogLevel.DEBUG );
			}
		}

		void changeUserName_OnComplete( ChangeUserNameResponse response )
		{
			// On success, only the cached user's name changes. On failure, friend requests are
			// switched off and the name is flagged unvalidated in the settings. The message is
			// published in both cases.
			if( response.Success )
			{
				user.Username = response.Username;
			}
			else
			{
				_settingsManager.Settings.AllowFriendRequests = false;
				_settingsManager.Settings.UsernameValidated = false;
			}

			_bus.Publish( new UserNameChangedMessage( this, response ) );
		}

		void changeUserName_OnError( WebError error )
		{
			_settingsManager.Settings.AllowFriendRequests = false;
			_settingsManager.Settings.UsernameValidated = false;
			
			onError( error );
		}

		void deleteUser_OnComplete( bool success )
		{
			// Forces a restart whatever the success flag says.
			_bus.Publish( new TerminateGameMessage( this, TerminateError.ForceRestart, true ) );
		}

		void getAllUsers_OnComplete( System.Collections.Generic.List<VOUserData> obj )
		{
			_bus.Publish( new AllUsersReceivedMessage( this, obj ) );
		}
	}
}
