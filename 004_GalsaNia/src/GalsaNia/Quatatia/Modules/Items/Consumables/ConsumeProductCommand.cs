/*
 * Consumes an amount of the item in a slot. ExecuteAfterAnimation first plays the consumable's
 * animation and then restores the previous visual state. It then runs the command, where
 * ValidateExecution removes the items from inventory and ExecuteCommand runs each effect once per
 * unit. The collected effect parameters, the slot id and the amount form the transfer data.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Animations;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
	public class ConsumeProductCommand : AbstractCommand
	{
		IInventorySlot _slot;
		IInventoryManager _inventory;
		List<Dictionary<string, object>> _actionParams;
		int _amount;
		IConsumable _consumable;

		public ConsumeProductCommand(IInventorySlot inventorySlot, IInventoryManager inventory, int amount = 1)
		{
			_slot = inventorySlot;
			// The consumable is read once here while the slot still holds the item. ExecuteCommand
			// uses this copy even if the slot has been emptied since.
			_consumable = _slot.Item.ProductTemplate.GetExtensionData<IConsumable>();
			_inventory = inventory;
			_amount = amount;
			_actionParams = new List<Dictionary<string, object>>();
		}

		public override string CommandName
		{
			get
			{
				return "consumeProduct";
			}
		}

		public void ExecuteAfterAnimation()
		{
			// An emptied slot ends the call without animation.
			if (_slot.Item == null)
			{
				return;
			}
			IConsumable consumable = _slot.Item.ProductTemplate.GetExtensionData<IConsumable>();
			// The current animator state name is kept so it can be restored when the special
			// animation completes.
			string lastState = PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC.CurrentStateName;
			PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation(consumable.Animation, c =>
				{
					PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.SetVisualState(lastState, null);
					// The slot is checked again after the animation because it may have been
					// emptied while the animation played.
					if(_slot.Item == null)
					{
						return;
					}
					Execute();
				}, false);
		}

		protected override void ValidateExecution()
		{
			// ExecutionValidated is called only when the inventory removes the full amount from
			// the slot.
			bool success = _inventory.RemoveFromSlot(_slot, _amount);

			if (success)
			{
				ExecutionValidated();
			}
		}

		protected override void ExecuteCommand()
		{
			Dictionary<GlobalActionParam, object> parameters = new Dictionary<GlobalActionParam, object>();
			// Effects run once per unit and each run's parameters are recorded. An amount of 3
			// with 2 effects gives 6 executions and 6 entries in _actionParams.
			for (int i = 0; i < _amount; i++)
			{
				foreach (IAction action in _consumable.Effects)
				{
					action.Execute(parameters);
					_actionParams.Add(action.GetParams());
				}
			}
			// Collision checks are revalidated after all effects have run.
			_messageBus.Publish(new RevalidateEntityCollisionMessage(this));
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("slot_id", _slot.Id);
			data.Add("amount", _amount);
			data.Add("action_params", _actionParams);
		}
	}
}
