/*
 * Grants a profession to one villager in the main instance, found by template id. The villager
 * factory first adds the profession's modules to the entity, using its template and data provider.
 * Only after that does the data provider add the matching profession behaviour, so the behaviour
 * is set up once its modules exist. With no match, nothing changes.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class UnlockVillagerProfessionAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[JsonProperty("villager_id")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		[ExcelField("villagers", "identifier")]
		public string    VillagerId      { get; set; }
		
		/// <summary>
		/// StringEnumConverter makes this serialize as the enum member name rather than its number.
		/// </summary>
		[JsonProperty("profession")]
		[JsonConverter(typeof(StringEnumConverter))]
		public VillagerProfession Profession { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			GameEntity villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);
			
			if (villager != null)
			{
				ServiceLocator.Instance.GetService<IFactoryManager>().GetFactory<VillagerFactory>().AddProfessionModules(Profession, villager.GetModule<VillagerDataProvider>().Template, villager, villager.GetModule<VillagerDataProvider>());
			
				villager.GetModule<VillagerDataProvider>().AddProfessionBehaviour(Profession, false);
			}
		}
	}
}
