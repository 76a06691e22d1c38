/*
 * Trigger action that switches interaction on or off for entities built from one template. Execute
 * scans all entities of the current instance. For each match it sets DisableInteraction to the
 * inverse of allow_interaction and, where a PinModule exists, allows or forbids its pins, hiding
 * them when interaction is turned off. Enabling also publishes a single
 * RevalidateEntityCollisionMessage after the scan.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class ToggleEntityInteractionAction : VOAction
	{
		/// <summary>
		/// Edited through EntityConverter; compared against the template Id of park objects and
		/// villagers.
		/// </summary>
		[TypeConverter(typeof(EntityConverter))]
		public string entity_id { get; set; }
		public bool allow_interaction { get; set; }

		public ToggleEntityInteractionAction() { }

		override public void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			// Only the park objects and villagers whose template id is entity_id; entities without
			// an EntityInteractionModule are left untouched.
			var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntities();
			foreach (var entity in entities)
			{
				if (entity != null && entity.HasModule<EntityInteractionModule>() &&
					((entity.HasModule<ParkObjectDataProvider>() && entity.GetModule<ParkObjectDataProvider>().Template.Id == entity_id) ||
					(entity.HasModule<VillagerDataProvider>() && entity.GetModule<VillagerDataProvider>().Template.Id == entity_id)))
				{
					entity.GetModule<EntityInteractionModule>().DisableInteraction = !allow_interaction;
					if (entity.HasModule<PinModule>())
					{
						entity.GetModule<PinModule>().PinsAllowed = allow_interaction;
						if (!allow_interaction)
							entity.GetModule<PinModule>().HideAllPins();
					}
				}
			}
			// Sent once per Execute rather than per entity, and only when enabling; disabling
			// sends nothing.
			if (allow_interaction)
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new RevalidateEntityCollisionMessage(this));
		}
	}
}
