/*
 * Turns pin display on or off for every entity whose park object template id or villager template
 * id equals entity_id. It scans all entities of the current instance and applies the change to
 * each match, not just the first. Matches without a PinModule are skipped.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class ToggleAllowEntityPinsAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[TypeConverter(typeof(EntityConverter))] //TypeFilter = park_object / villager
		public string     entity_id         { get; set; }
		public bool       allow_pins        { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			//get entity that matches entity_id
			IEnumerable<GameEntity> entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntities();
			// An entity qualifies through either data provider. The HasModule checks guard
			// GetModule on entities that carry only one of the two providers.
			List<GameEntity> matchedEntities = entities.Where((e) => (e.HasModule<ParkObjectDataProvider>() && e.GetModule<ParkObjectDataProvider>().Template.Id == entity_id) ||
				(e.HasModule<VillagerDataProvider>() && e.GetModule<VillagerDataProvider>().Template.Id == entity_id)).ToList();

			//toggle pins on matched entity
            foreach(GameEntity entity in matchedEntities)
            {
    			if (entity != null && entity.HasModule<PinModule>())
    			{
    				entity.GetModule<PinModule>().PinsAllowed = allow_pins;
    				// Disallowing pins also hides pins already shown, while allowing them only
    				// sets the flag and shows nothing by itself.
    				if(!allow_pins)
    				{
    					entity.GetModule<PinModule>().HideAllPins();
    				}
    			}
            }
		}
	}
}
