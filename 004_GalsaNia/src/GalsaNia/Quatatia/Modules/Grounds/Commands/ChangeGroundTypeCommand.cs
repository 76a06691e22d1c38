/*
 * Command that turns a ground into a new type. It reports the tool use for the given slot, sets
 * the ground's current type, then grants the transition's XP at the ground's world position and
 * consumes its energy. Its transfer data carries the ground id, the new type and the slot id.
 * FieldGroundModule builds and executes it for field transitions.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Grounds.Commands
{
	public class ChangeGroundTypeCommand : AbstractCommand
	{
        GroundDataProvider _ground;
		IInventorySlot _slot;
		GroundType _newType;

		IToolsManager _toolsManager;

        VOGroundTransition _transition;

		public ChangeGroundTypeCommand (GroundDataProvider ground, IInventorySlot slot, GroundType newType, VOGroundTransition transition)
		{
            _ground = ground;
			_slot = slot;
			_newType = newType;

			_toolsManager = ServiceLocator.Instance.GetService<IToolsManager> ();

            _transition = transition;
		}

		public override string CommandName {
			get {
				return "changeGroundType";
			}
		}

		protected override void ExecuteCommand ()
		{
			// A null slot means no tool was involved: nothing is reported, and the transfer data
			// sends a null slot id.
			if (_slot != null)
				_toolsManager.ToolUsed (_slot.Item.GetExtensionData<ITool>(), _slot);

            _ground.CurrentType = _newType;

            GrantXp();

            ConsumeEnergy();
        }

        private void GrantXp()
        {
            // A null transition or zero XP grants nothing; the same rule applies to energy below.
            if(_transition != null && _transition.Xp > 0)
                ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(_transition.Xp, _ground.Owner.Spatial.Cell.ToWorldPos());
        }

        private void ConsumeEnergy()
        {
            if (_transition != null && _transition.NeededEnergy > 0)
            {
                ServiceLocator.Instance.GetService<IEnergyManager>().ConsumeEnergy(_transition.NeededEnergy);
            }
        }

		protected override void AddTransferData (Dictionary<string, object> data)
		{
			data.Add ("ground_id", _ground.Id);
			data.Add ("ground_type", _newType);
			data.Add ("inventory_slot_id", _slot != null ? _slot.Id : null);
		}
	}
}
