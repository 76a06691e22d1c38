/*
 * Makes a villager available in the main instance. If a villager whose data villager_id equals the
 * given id already exists, it is reused. Otherwise the factory manager builds a new VOVillager
 * entity, adds it to the main entity manager and clears its active dialogues and dialogue
 * templates. Either way the entity ends up in NewVillager, and AddParams then reports its data id
 * and a create_initial_dialogues flag, so Execute has to run before AddParams.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class UnlockVillagerAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		public string    villager_id        { get; set; }

		[System.NonSerialized]
		private GameEntity _newVillager;
		public GameEntity NewVillager { get {return _newVillager;} }
		
		//=================================
		// public methods
		//=================================
		private bool isNewVillager = true;
		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			GameEntity villager = null;
			var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			foreach (GameEntity v in villagers)
			{
				// Matches on the instance data's villager_id rather than on the template id used
				// by the other villager actions, and stops at the first hit.
				if (v.HasModule<VillagerDataProvider>() && v.GetModule<VillagerDataProvider>().Data.villager_id == villager_id)
				{
					villager = v;
					isNewVillager = false;
					break;
				}
			}
	
			if (villager == null)
			{
				_newVillager = ServiceLocator.Instance.GetService<IFactoryManager>().CreateNewEntity(villager_id, typeof(VOVillager));
				ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.AddEntity(_newVillager);
				
				_newVillager.GetModule<VillagerDataProvider>().Data.ActiveDialogues.Clear ();
				_newVillager.GetModule<VillagerDataProvider>().ActiveDialogueTemplates.Clear();
			}
			else
			{
				_newVillager = villager;
			}
		}
		
		
		protected override void AddParams(Dictionary<string, object> backendParams)
		{
			base.AddParams (backendParams);

			backendParams.Add("villager_instance_id", _newVillager.GetModule<VillagerDataProvider>().Data.Id);
			backendParams.Add("create_initial_dialogues", !isNewVillager);
		}
	}
}
