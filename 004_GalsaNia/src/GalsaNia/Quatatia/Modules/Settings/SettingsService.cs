/*
 * Builds and queues remote calls for account-settings actions, all under the "user" service name
 * passed to the base. The constructor creates one call object per action and reuses it for every
 * request. Each public method gets a new message from RemoteServices, has the matching call object
 * fill it with positional arguments, then queues the message together with that call object.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Settings.DataTransfer;
using GalsaNia.Quatatia.WebServices;
using System;


namespace GalsaNia.Quatatia.Modules.Settings
{
	public class SettingsService : BaseService
	{
		public readonly UpJsonCall<ChangeEmailResponse> changeEmail;
		public readonly UpJsonCall<bool> changePassword;
		public readonly UpJsonCall<bool> deleteAccount;
		public readonly UpJsonCall<Object> resendVerificationEmail;


		public SettingsService(IRemoteServices remoting)
			: base(remoting, "user")
		{
			changeEmail = new UpJsonCall<ChangeEmailResponse>(this, "changeEmail");
			changePassword = new UpJsonCall<bool>(this, "changePassword");
			deleteAccount = new UpJsonCall<bool>(this, "deleteAccount");
			resendVerificationEmail = new UpJsonCall<Object>(this, "resendVerificationEmail");
		}


		public void ChangeEmail(string newMail, string password)
		{
			WebMessage msg = RemoteServices.CreateMessage();
			// The argument array is positional: the password goes first and the new address
			// second, the reverse of this method's parameter order, so swapping them changes what
			// the remote call receives.
			changeEmail.PrepareMessage(msg, new object[] { password, newMail });

			RemoteServices.QueueMessage(changeEmail, msg);
		}

		public void ChangePassword(string oldPassword, string newPassword)
		{
			WebMessage msg = RemoteServices.CreateMessage();
			changePassword.PrepareMessage(msg, new object[] { oldPassword, newPassword });

			RemoteServices.QueueMessage(changePassword, msg);			
		}

		public void DeleteAccount(string password)
		{
			WebMessage msg = RemoteServices.CreateMessage();
			deleteAccount.PrepareMessage(msg, new object[] { password });

			RemoteServices.QueueMessage(deleteAccount, msg);
		}
	}
}
