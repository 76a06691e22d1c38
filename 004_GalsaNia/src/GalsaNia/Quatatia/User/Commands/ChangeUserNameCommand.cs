/*
 * Sends a changeUserName command carrying the requested name as new_name; ExecuteCommand does no
 * local work, so all effects happen in ActionDone once the server result arrives. There the
 * result's state and success fields become a ChangeUserNameResponse, and on success the local
 * username is replaced and the friend-request and username-validated settings are switched on.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.User.Commands
{
	public class ChangeUserNameCommand : AbstractCommand
	{
		private string _name;
		private ISettingsManager _settings;
		private IUserManager _user;
		
		public ChangeUserNameCommand (IUserManager user, ISettingsManager settings, string name)
		{
			_name = name;
			_user = user;
			_settings = settings;
		}
		
		protected override void ExecuteCommand ()
		{			
		}
		
	     public override void ActionDone( ExecutionBatchResult result )
		{
			base.ActionDone (result);
			
			// bool.Parse throws unless the success value's text is true or false in any letter
			// case; UserNameChangedMessage is published whether or not the change succeeded.
			var response = new ChangeUserNameResponse() 
			{
				State = result.data["state"].ToString(),
				Success = bool.Parse(result.data["success"].ToString()),
				Username = _name
			};
			
			if(response.Success)
			{
				_user.User.Username = response.Username;
				_settings.Settings.AllowFriendRequests = true;
				_settings.Settings.UsernameValidated = true;
			}
			
			_messageBus.Publish(new UserNameChangedMessage(this, response));
		}
		
		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("new_name", _name);
		}
		
		public override string CommandName {
			get {
				return "changeUserName";
			}
		}
	}
}
