/*
 * Removes one villager, chosen by template id, from the current instance's entity manager. It
 * remembers the villager's data id so that AddParams can report it to the backend as
 * villager_instance_id. AddParams only sees that id after Execute has stored it, so Execute has to
 * run first.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class RemoveVillagerAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		public string       villager_id     { get; set; }
		
		/// <summary>
		/// Data id of the last villager removed. If Execute matched nothing, this keeps its earlier
		/// or default value, and AddParams still sends that value.
		/// </summary>
		private MongoId _removedVillagerId;

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			IInstanceManager instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			IEnumerable<GameEntity> villagers = instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			GameEntity villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == villager_id);

			if (villager != null)
			{
				_removedVillagerId = villager.GetModule<VillagerDataProvider>().Data.Id;
				instanceManager.Current.EntityManager.RemoveEntity(villager);
			}
		}
		
		protected override void AddParams(Dictionary<string, object> backendParams)
		{
			base.AddParams (backendParams);
			// This is added after the base params, and Dictionary.Add throws if the base call
			// already put a villager_instance_id key.
			backendParams.Add("villager_instance_id", _removedVillagerId);
		}
	}
}
