/*
 * Trigger action that moves a villager to a different named spawn point. Execute looks the
 * villager up by template id among the villagers of the main instance and writes the new name into
 * both its runtime data and its template. When the current instance is not daily, it then resolves
 * the name to an NPC spawn node, recentres the villager's behaviour on that cell and queues a walk
 * there. The CheckEntities pair reports whether such a villager exists.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class ChangeVillagerSpawnPositionAction : VOAction
	{
		[JsonProperty( PropertyName = "villager_id" )]
		[ExcelField( "villagers", "identifier" )]
		[TypeConverter( typeof( ExcelFieldConverter ) )]
		public string VillagerId { get; set; }

		/// <summary>
		/// Spawn point name. It has no JsonProperty attribute, so Newtonsoft uses the property name
		/// itself as the JSON key.
		/// </summary>
		public string new_spawnposition { get; set; }


		bool CheckEntities(Instance instance)
		{
			IEnumerable<GameEntity> villagers = instance.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			return CheckEntities(villagers);
		}

		/// <summary>
		/// Returns true when any entity has a VillagerDataProvider whose template id equals
		/// VillagerId. HasModule is tested first, so entities without that module are skipped. An
		/// empty sequence gives false.
		/// </summary>
		bool CheckEntities(IEnumerable<GameEntity> entities )
		{
			return entities.Any( e => e.HasModule<VillagerDataProvider>() && e.GetModule<VillagerDataProvider>().Template.Id == VillagerId );
		}

		public override void Execute(Dictionary<GlobalActionParam, System.Object> globalActionParams)
		{

			var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();

			// The villager is searched in the Main instance, while the daily check below reads the
			// Current instance.
			IEnumerable<GameEntity> villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			GameEntity targetvillager = villagers.FirstOrDefault(e => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);

			if (targetvillager != null)
			{
				targetvillager.GetModule<VillagerDataProvider>().Data.current_spawnpoint = new_spawnposition;
				targetvillager.GetModule<VillagerDataProvider>().Template.spawn_position = new_spawnposition;
				if (!instanceManager.Current.IsDaily)
				{ 
					// If no NPC spawn point has this name, the lookup returns null. The stored
					// names are still changed, but the villager does not move.
					NavigationNode npcSpawnPoint = ServiceLocator.Instance.GetService<ITerrain>().GetSpawnPointByName(new_spawnposition, SpawnPointType.Npc);
					if (npcSpawnPoint != null)
					{
						var cell = npcSpawnPoint.Center.FromWorldCell();
						var terrain = ServiceLocator.Instance.GetService<ITerrain>();

						// The behaviour's centre is moved first, and only then is a walking
						// MoveToJob to that cell's navigation node queued.
						targetvillager.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().ChangeCenter(cell);
						targetvillager.GetModule<AgentModule>().AddBehaviourJob(new MoveToJob(terrain.GetNavigationNode(cell, true), MoveSpeed.Walk), true);
					}
				}
			}
		}
	}
}
