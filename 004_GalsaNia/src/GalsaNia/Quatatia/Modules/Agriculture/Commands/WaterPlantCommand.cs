/*
 * Records one watering of a plant. It restarts the growth timer, lowers the number of waterings
 * still needed, reports one use of the tool in the slot, grants WaterXp at the plant's cell and
 * spends WaterEnergy. Energy is not checked here; PlantWaterModule.OnHit checks it before building
 * this command.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.Modules.Agriculture.Commands
{
	public class WaterPlantCommand : AbstractCommand
	{
		private PlantDataProvider _dataProvider;
		private IInventorySlot _slot;
		public WaterPlantCommand(PlantDataProvider dataProvider, IInventorySlot slot)
		{
			_dataProvider = dataProvider;
			_slot = slot;
		}

		protected override void ExecuteCommand()
		{
			// Each watering restarts growth from now: with a GrowthDuration of 300, the plant
			// completes 300 s after this call, whatever time was left before.
			_dataProvider.Data.CompletionTime = EpochTime.FromDelta(_dataProvider.Template.GrowthDuration);
			// Not clamped at zero here; PlantDataProvider compares this count against the
			// template's RequiredWater to pick the seed state.
			_dataProvider.Data.RequiredWater -= 1;
			var materialTool = _slot.Item.GetExtensionData<ITool>();
			ServiceLocator.Instance.GetService<IToolsManager>().ToolUsed(materialTool, _slot, 1);
			GrantXp();
			ConsumeEnergy();
		}
		private void GrantXp()
		{
			ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(_dataProvider.Template.WaterXp, _dataProvider.Owner.Spatial.Cell.ToWorldPos());
		}
		private void ConsumeEnergy()
		{
			// A template WaterEnergy of zero or less skips the energy call entirely.
			if (_dataProvider.Template.WaterEnergy > 0)
				ServiceLocator.Instance.GetService<IEnergyManager>().ConsumeEnergy(_dataProvider.Template.WaterEnergy);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("instance_id", _dataProvider.Id);
			data.Add("slot_id", _slot.Id);
		}

		public override string CommandName {
			get { return "waterPlant"; }
		}
	}
}
