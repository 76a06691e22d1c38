/*
 * Places a plant from an inventory slot through the base command, counts it in the plants_planted
 * statistic and publishes a HarvestEffect particle at the plant.
 */
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Commands;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agriculture.Commands
{
	public class CreatePlantCommand : CreateEntityFromInventoryCommand
	{
		public CreatePlantCommand(IInventorySlot slot, ParkObjectDataProvider entity, string sound = null) : base(slot, entity, sound)
		{
		}

		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();
			_statistics.IncrementStat("plants_planted", 1);
			
			// Same half-cell offset from the centre cell's world position that HarvestPlantCommand
			// uses for its effect.
			var position = _entity.Owner.Spatial.CenterCell.ToWorldPos()
			               + new Vector3(0.5f, 0, -0.5f);
			var particle = new ParticleVisualEffect(position, Vector3.zero, "HarvestEffect");
			_messageBus.Publish(new EffectMessage(this, particle));
			
		}
	}
}
