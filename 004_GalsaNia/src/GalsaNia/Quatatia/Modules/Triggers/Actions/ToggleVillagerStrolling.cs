/*
 * Locks or unlocks free strolling for one villager by toggling the Trigger movement lock on its
 * VillagerBehaviour. The villager is looked up by template id in the main instance rather than the
 * current one. With no match the action does nothing.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class ToggleVillagerStrolling : VOAction
	{
		//=================================
		// properties
		//=================================
		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("villager_id")]
		public string VillagerId { get; set; }
		public bool enable { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			IEnumerable<GameEntity> villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			GameEntity villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);

			if (villager != null)
			{
                // When enable is true the code calls Unlock, and when it is false it calls Lock,
                // both with MovementLockType.Trigger. The behaviour is fetched afresh in each
                // branch.
                if (enable)
		            villager.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Unlock(MovementLockType.Trigger);
                else
    				villager.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Lock(MovementLockType.Trigger);
			}
		}
	}
}
