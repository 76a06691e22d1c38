using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements.EntityModule;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers
{
	/// <summary>
	/// Builds the village's NPCs: data, dialogue, pin, animation and agent modules, one module per
	/// unlocked profession, and the profession behaviours on top. A villager stands at the named
	/// NPC spawn point it currently lives at.
	/// </summary>
	public class VillagerFactory : GenericFactory<VOVillagerTemplate, VOVillager>
	{
		private readonly ITerrain _terrain;
		private readonly IExtensionManager _extensionManager;

		public VillagerFactory(IMessageBus messageBus, IBatchManager executionBatchManager, ISoundManager soundManager,
			IDialogueManager dialogueManager, IInstanceManager instanceManager, IExtensionManager extensionManager)
			: base(messageBus, "villager", executionBatchManager, soundManager, dialogueManager, instanceManager)
		{
			_terrain = ServiceLocator.Instance.GetService<ITerrain>();
			_extensionManager = extensionManager;
			_layerName = "Agent";
		}

		/// <summary>
		/// A new villager (a dwarf that moves in) starts enabled at its template's spawn point, with no
		/// dialogues and the template's initial professions.
		/// </summary>
		protected override void ModifyData(VOVillagerTemplate template, VOVillager data)
		{
			base.ModifyData(template, data);

			data.villager_id = template.Id;
			data.current_spawnpoint = template.spawn_position;
			data.ActiveDialogues = new List<VODialogue>();
			data.UnlockedProfessions = template.InitialProfessions != null
				? new List<VillagerProfession>(template.InitialProfessions)
				: new List<VillagerProfession>();
			data.Enabled = true;
		}

		protected override void AddModules(GameEntity entity, VOVillagerTemplate template, VOVillager data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, template, data, gameObjectDefinition);

			entity.AddModule(new PinModule(_messageBus, _instanceManager, PinPosition.Transform));
			entity.AddModule(new AnimationModule());

			var dataProvider = new VillagerDataProvider(entity, template, data, _dialogueManager, _soundManager, _extensionManager);
			entity.AddModule(dataProvider);
			entity.AddModule(new DialogueModule(dataProvider, _messageBus, entity, _dialogueManager));
			entity.AddModule(new DialogueSpeakerModule(Color.white, (string)template.Id, _dialogueManager));
			entity.AddModule(new VillagerBuildingModule(_dialogueManager));
			entity.AddModule(new VillagerSpawnModule(SpawnPointType.Npc, _messageBus, _terrain));

			// The stroll centre is the villager's own cell; ModifyEntity moves it to the spawn
			// point. Villagers whose template forbids moving stay where they are.
			entity.AddModule(new AgentModule(new List<IAgentBehaviour>
			{
				new VillagerBehaviour(_terrain, entity.Spatial.Cell, template.MayMove)
			}));
			// The quest giver's part: quests whose provider is this villager.
			entity.AddModule(new EntityTaskModule(entity.GetModule<PinModule>(), _messageBus, ServiceLocator.Instance.GetService<ITaskManager>(), dataProvider, _dialogueManager));

			if (data.UnlockedProfessions != null)
			{
				foreach (VillagerProfession profession in data.UnlockedProfessions)
				{
					AddProfessionModules(profession, template, entity, dataProvider);
				}
			}
		}

		/// <summary>
		/// Places the villager at its spawn point, then adds the behaviours of the professions it
		/// already has; both need every module in place.
		/// </summary>
		protected override void ModifyEntity(GameEntity entity, VOVillager data)
		{
			base.ModifyEntity(entity, data);

			var dataProvider = entity.GetModule<VillagerDataProvider>();
			string spawnPoint = !string.IsNullOrEmpty(data.current_spawnpoint) ? data.current_spawnpoint : dataProvider.Template.spawn_position;
			if (!string.IsNullOrEmpty(spawnPoint))
			{
				NavigationNode node = _terrain.GetSpawnPointByName(spawnPoint, SpawnPointType.Npc);
				if (node != null)
				{
					Cell cell = node.Center.FromWorldCell();
					entity.Spatial.MoveTo(cell);
					entity.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().ChangeCenter(cell);
				}
			}

			if (data.UnlockedProfessions != null)
			{
				foreach (VillagerProfession profession in data.UnlockedProfessions)
				{
					dataProvider.AddProfessionBehaviour(profession, true);
				}
			}
		}

		/// <summary>
		/// Adds the module that gives the villager the profession's context menu entries. Dwarf
		/// and Default bring only a behaviour (see VillagerDataProvider.AddProfessionBehaviour).
		/// </summary>
		public void AddProfessionModules(VillagerProfession profession, VOVillagerTemplate template, GameEntity villager, VillagerDataProvider dataProvider)
		{
			switch (profession)
			{
				case VillagerProfession.Administrator:
					villager.AddModule(new VillagerAdministratorModule(dataProvider, _messageBus));
					break;
				case VillagerProfession.Shopkeeper:
					villager.AddModule(new VillagerShopModule(dataProvider, _messageBus));
					break;
				case VillagerProfession.Builder:
					villager.AddModule(new VillagerBuilderModule(dataProvider, _messageBus, villager, _terrain, _instanceManager));
					break;
				case VillagerProfession.Trader:
					villager.AddModule(new VillagerTradeModule(dataProvider, _messageBus));
					break;
				case VillagerProfession.Repairer:
					villager.AddModule(new VillagerRepairModule(dataProvider, _messageBus));
					break;
				case VillagerProfession.ColorShop:
					villager.AddModule(new VillagerColorShopModule(dataProvider, _messageBus));
					break;
				case VillagerProfession.Gambler:
					villager.AddModule(new GamblerModule(dataProvider, _dialogueManager, _messageBus, _instanceManager));
					break;
				case VillagerProfession.Gnome:
					villager.AddModule(new VillagerGnomeModule(dataProvider, _messageBus, villager, _terrain, _instanceManager));
					break;
			}
		}
	}
}
