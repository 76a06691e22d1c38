/*
 * Builds portal entities from template and data. Every portal gets a data provider and a pin
 * module. Town portals also get a TownPortalModule that reads and writes the same provider's data.
 * Daily map portals get a PortalModule and two dialogue speaker modules. After creation, daily map
 * portals are moved to the first player spawn point on the terrain, while other portals keep their
 * position.
 */
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.WebServices.Batches;
using Newtonsoft.Json;
using UnityEngine;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Portals {
	public class PortalFactory : GenericFactory<VOPortalTemplate, VOPortal> {
		private ITerrain _terrain;

		public PortalFactory(IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager, IDialogueManager dialogueManager, IInstanceManager instanceManager) :
			base(messageBus, "portal", executionBatchManager, soundManager, dialogueManager, instanceManager) {
			_terrain = ServiceLocator.Instance.GetService<ITerrain>();
		}

		protected override void AddModules(GameEntity entity, VOPortalTemplate template, VOPortal data, GameObjectDefinition gameObjectDefinition) {
			base.AddModules(entity, template, data, gameObjectDefinition);

			// The same provider instance goes to TownPortalModule, so opening or closing the
			// portal there changes the flag the bulletin logic reads.
			var dataProvider = new PortalDataProvider(entity, template, data, _executionBatchManager, _messageBus);
			entity.AddModule(dataProvider);
			entity.AddModule(new PinModule(_messageBus, _instanceManager));
			if (template.Type == PortalType.town_portal) {
				entity.AddModule(new TownPortalModule(dataProvider, _instanceManager, _messageBus));
			}
			if (template.Type == PortalType.daily_map_portal) {
				entity.AddModule(new PortalModule(_messageBus, _instanceManager, _dialogueManager));
				entity.AddModule(new DialogueSpeakerModule(UnityEngine.Color.gray, "gordak_portal", _dialogueManager));
				entity.AddModule(new DialogueSpeakerModule(UnityEngine.Color.white, "sibling_portal", _dialogueManager));
			}
		}

		protected override void ModifyEntity(GameEntity entity, VOPortal data) {
			base.ModifyEntity(entity, data);
			if (entity.GetModule<PortalDataProvider>().Template.Type == PortalType.daily_map_portal) {
				// Only the first node whose spawn point is of player type is used. Without such a
				// node the portal stays where it was.
				var node = _terrain.GetSpawnPointNavigationNodes().FirstOrDefault(node2 => node2.SpawnPoint.Type == SpawnPointType.Player);
				if (node != null) {
					entity.Spatial.MoveTo(node.Center.FromWorldCell());
				}
			}
		}
	}
}
