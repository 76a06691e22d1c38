/*
 * Client for the remote "user" service. The constructor creates one typed call object per remote
 * method name, and the type argument is that method's result type. Each request method creates a
 * message, lets the call object fill in its arguments in order, and queues it on RemoteServices.
 * Results come back through each call's OnComplete and OnError events, which a consumer such as
 * UserManager must subscribe to before queueing requests.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.WebServices;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.User
{
	public class UserService : BaseService
	{
	    /// <summary>
	    /// Login calls return nullable integer result codes, which UserManager compares with its
	    /// success and failure constants.
	    /// </summary>
	    public UpJsonCall<int?> loginAction;
	    public UpJsonCall<int?> validateLogin;
	    public UpJsonCall<bool> validateVersion;
		public UpJsonCall<List<VOUserData>> getAllUsers;

		public UpJsonCall<bool> deleteUser;

		public UpJsonCall<GetUserResponse> getUser; 
		public UpJsonCall<ChangeUserNameResponse> changeUserName;

		public UpJsonCall<List<VOPaymentConfig>> getPaymentConfig; 

		public UserService( IRemoteServices remoting ) : base( remoting, "user" )
		{
			deleteUser = new UpJsonCall<bool>( this, "deleteUser" );

			loginAction = new UpJsonCall<int?>(this, "loginAction");
			getUser = new UpJsonCall<GetUserResponse>( this, "getUser" );
			validateLogin = new UpJsonCall<int?>( this, "validateLogin" );
			validateVersion = new UpJsonCall<bool>( this, "validateVersion" );
			changeUserName = new UpJsonCall<ChangeUserNameResponse>( this, "changeUserName" );
			getPaymentConfig = new UpJsonCall<List<VOPaymentConfig>>( this, "getPaymentConfig" );
			getAllUsers = new UpJsonCall<List<VOUserData>>( this, "getAllUsers" );
		}

		public void GetAllUsers()
		{
			WebMessage message = RemoteServices.CreateMessage();
			getAllUsers.PrepareMessage( message );

			RemoteServices.QueueMessage( getAllUsers, message );
		}

		/// <summary>
		/// A null identifier is passed through as is; UserManager passes null for non-device users.
		/// </summary>
		public void DeleteUser( string uniqueIdentifier = null )
		{
			WebMessage message = RemoteServices.CreateMessage();
			deleteUser.PrepareMessage( message, uniqueIdentifier );

			RemoteServices.QueueMessage( deleteUser, message );
		}

		public void LoginAction( string uniqueIdentifier, ClientLoginData data )
		{
			WebMessage message = RemoteServices.CreateMessage();
			loginAction.PrepareMessage( message, uniqueIdentifier, data);

			RemoteServices.QueueMessage( loginAction, message );
		}

		public void ValidateLogin( string username, string password, ClientLoginData data )
		{
			WebMessage message = RemoteServices.CreateMessage();
			// The arguments go out in this order: username, password, username again, then the
			// client login data.
			validateLogin.PrepareMessage( message, username, password, username, data );

			RemoteServices.QueueMessage( validateLogin, message );
		}

		/// <summary>
		/// UserManager supplies a hashed version string and an empty build here.
		/// </summary>
		public void ValidateVersion( string version, string build, string platform )
		{
			WebMessage message = RemoteServices.CreateMessage();
			validateVersion.PrepareMessage( message, version, build, platform );

			RemoteServices.QueueMessage( validateVersion, message );
		}

		public void GetUser()
		{
			WebMessage message = RemoteServices.CreateMessage();
			getUser.PrepareMessage( message );

			RemoteServices.QueueMessage( getUser, message );
		}

		public void ChangeUserName( string newName )
		{
			WebMessage message = RemoteServices.CreateMessage();
			changeUserName.PrepareMessage( message, newName );

			RemoteServices.QueueMessage( changeUserName, message );
		}

		public void GetPaymentConfig()
		{
			WebMessage message = RemoteServices.CreateMessage();
			getPaymentConfig.PrepareMessage( message );

			RemoteServices.QueueMessage( getPaymentConfig, message );
		}
	}
}
