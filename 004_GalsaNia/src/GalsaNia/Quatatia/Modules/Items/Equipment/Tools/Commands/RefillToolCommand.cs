/*
 * Refills a tool's durability to its template maximum on the client and adds the slot and tool ids
 * to the transfer data of the refillTool command.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools.Commands
{
	public class RefillToolCommand : AbstractCommand
	{
		ITool _tool;
		IInventorySlot _toolSlot;

		public RefillToolCommand(IInventorySlot toolSlot)
		{
			_tool = toolSlot.Item.GetExtensionData<VOTool>();
			_toolSlot = toolSlot;

		}

		protected override void ExecuteCommand()
		{
			// Refill tool
			var toolTemplate = _tool.UserProduct.ProductTemplate.GetExtensionData<VOToolTemplate>();
			// Tools whose template destroys them when broken are never refilled, and a tool
			// already at or above the maximum is left alone. The slot-change message is published
			// either way.
			if(!toolTemplate.DestroyIfBroken && toolTemplate.Durability > _tool.Durability)
			{
				_tool.Durability = toolTemplate.Durability;
			}
			_messageBus.Publish(new InventorySlotChangedMessage(this, _toolSlot));
		}

		public override string CommandName
		{
			get{ return "refillTool";}
		}

		public override void ActionFailed (ExecutionBatchResult result)
		{
			base.ActionFailed (result);
		}



		protected override void AddTransferData (Dictionary<string, object> data)
		{
			data.Add ("slot_id", _toolSlot.Id);
			data.Add ("tool_id", _tool.UserProduct.ProductId);
		}
	}
}
