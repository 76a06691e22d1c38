/*
 * Moves a villager's home to its house, finding the villager by template id in the main instance.
 * It looks up the NPC spawn point named by the template's house_position and converts that point's
 * center to a cell. It records the house as both the data's current spawn point and the template's
 * spawn position. It then recenters the VillagerBehaviour on the new cell and queues a walking
 * MoveToJob to that cell's navigation node.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class VillagerMoveToHouseAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[TypeConverter(typeof(ExcelFieldConverter))]
		[ExcelField("villagers", "identifier")]
		[JsonProperty("villager_id")]
		public string VillagerId { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			GameEntity villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);
			
			if (villager != null)
			{ 
				var terrain = ServiceLocator.Instance.GetService<ITerrain>();
				VillagerDataProvider villagerData = villager.GetModule<VillagerDataProvider>();

				var childLocation = ServiceLocator.Instance.GetService<ITerrain>().GetSpawnPointByName(villagerData.Template.house_position, SpawnPointType.Npc);

				Cell newCenter = childLocation.Center.FromWorldCell();

				// Both writes store the same house_position name, so from here on the instance
				// data and the template both point at the house. The template object is changed in
				// place.
				villager.GetModule<VillagerDataProvider>().Data.current_spawnpoint = villagerData.Template.house_position;
				villager.GetModule<VillagerDataProvider>().Template.spawn_position = villagerData.Template.house_position;

				villager.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().ChangeCenter(newCenter);

				villager.GetModule<AgentModule>().AddBehaviourJob(new MoveToJob(terrain.GetNavigationNode(newCenter, true), MoveSpeed.Walk), false);
			}
		}
	}
}
