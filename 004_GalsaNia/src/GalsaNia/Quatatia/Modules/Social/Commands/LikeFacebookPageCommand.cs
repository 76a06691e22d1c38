/*
 * Command that sends a token to the server under the name "likeFacebookPage". It does no local
 * work when executed. On a successful result, it runs the base handling first and then calls back
 * into its manager.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Social.Commands
{
	public class LikeFacebookPageCommand : AbstractCommand
	{
		private string _token;
		private FacebookIntegrationManager _manager;

		public LikeFacebookPageCommand(string token, FacebookIntegrationManager manager)
		{
			_token = token;
			_manager = manager;
		}

		protected override void ExecuteCommand()
		{

		}

		public override void ActionDone(ExecutionBatchResult result)
		{
			base.ActionDone(result);
			// A failed result gets only the base handling, and the manager isn't notified.
			if (result.success) 
			{
				_manager.LikeFacebookPageOnComplete ();	
			}
		}
		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("token", _token);
		}

		public override string CommandName
		{
			get { return "likeFacebookPage"; }
		}
	}
}
