/*
 * Command that raises the park's dwarf inhabitant limit, recounts inhabitants against it and
 * publishes the new limit.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inhabitants.Messages;
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using System;

namespace GalsaNia.Quatatia.Modules.Inhabitants.Commands
{
	public class IncreaseLivingSpaceCommand : AbstractCommand
	{
		private int _amount;
		private IInhabitantsManager _inhabitantsManager;

		public IncreaseLivingSpaceCommand(int amount)
		{	
			_inhabitantsManager = ServiceLocator.Instance.GetService<IInhabitantsManager>();
	
			// The new absolute limit is fixed at construction. With a limit of 4 and an amount of
			// 2 it stores 6, and that value is both sent and assigned.
			_amount = _instanceManager.Current.ParkManager.ParkData.MaxDwarfInhabitants + amount;
		}

		public override string CommandName
		{
			get { return "increaseLivingSpace"; }
		}

		protected override void AddTransferData(Dictionary<String, object> data)
		{
			data.Add("amount", _amount);
		}
		
		protected override void ExecuteCommand()
		{
			_instanceManager.Current.ParkManager.ParkData.MaxDwarfInhabitants = _amount;
			// The recount runs after the limit is raised, because the decoration value may now pay
			// for more dwarves.
			_inhabitantsManager.CheckInhabitantAmount();
			_messageBus.Publish(new LivingSpaceIncreasedMessage(this,_instanceManager.Current.ParkManager.ParkData.MaxDwarfInhabitants));
		}
	}
}
