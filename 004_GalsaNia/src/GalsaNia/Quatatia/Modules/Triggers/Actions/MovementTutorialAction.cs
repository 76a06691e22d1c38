/*
 * Sends one villager on a tutorial walk near a park extension. The villager is found by template
 * id in the current instance, and the extension is found by converting ExtensionId to a MongoId.
 * The queued MovementTutorialJob gets a navigation node derived from the extension's cell plus the
 * extension's own cell. If either the villager or the extension is missing, nothing is queued.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.WonderlandEditor;

using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;


namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class MovementTutorialAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[JsonProperty("villager_id")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[ExcelField("villagers", "identifier")]
		public string     VillagerId         { get; set; }
		[JsonProperty("extension_id")]
		[TypeConverter(typeof(ExtensionFieldConverter))]
		public string     ExtensionId        { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			IEntityManager em = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;
			IEnumerable<GameEntity> villagers = em.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);

			GameEntity villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);

			// This lookup runs before the villager null check, so it happens even when no villager
			// matches.
			IParkExtension extension = ServiceLocator.Instance.GetService<IExtensionManager>().GetExtension((MongoId)ExtensionId);

			if(villager != null)
			{
				ITerrain terrain = ServiceLocator.Instance.GetService<ITerrain>();
				if(extension != null)
				{
					// The navigation node comes from a cell offset from the extension, with X
					// minus two and Z doubled. For an extension at (10, 0, 5), the node is taken
					// from cell (8, 0, 10), while the second cell passed stays (10, 0, 5).
					villager.GetModule<AgentModule>().AddBehaviourJob(
						new MovementTutorialJob(villager, 
							terrain.GetNavigationNode(Cell.GetCell(extension.CellX - 2, extension.CellY, extension.CellZ * 2), true),
							Cell.GetCell(extension.CellX, extension.CellY, extension.CellZ),
							MoveSpeed.Walk), false);
				}
			}
		}
	}
}
