/*
 * Command that marks a tip as read. Locally it appends the tip id to the manager's KnownTips, and
 * its payload sends that id under "id" with the command name setTipRead.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.Tips
{
	public class TipReadCommand : AbstractCommand
	{
		private ITip _tip;
		private ITipManager _manager;

		public TipReadCommand(ITip tip, ITipManager tipManager)
		{
			this._tip = tip;
			this._manager = tipManager;
		}

		public override string CommandName
		{
			get { return "setTipRead"; }
		}

		protected override void ExecuteCommand()
		{
			_manager.KnownTips.Add((string) _tip.Id);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("id", _tip.Id);
		}
	}
}
