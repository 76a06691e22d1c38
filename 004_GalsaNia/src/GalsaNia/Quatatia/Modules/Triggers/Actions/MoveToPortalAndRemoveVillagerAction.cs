/*
 * Trigger action that sends one villager off through a portal and reports which villager instance
 * left. Execute finds the villager by template id in the current instance and remembers its data
 * id. It then removes the villager's dialogue provider, disables its interaction, queues the
 * portal job and hides any context menu. AddParams later adds the remembered id to the backend
 * parameters, so it is meaningful only after Execute has found a villager.
 */
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Modules.Villagers.Behaviours;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class MoveToPortalAndRemoveVillagerAction : VOAction
	{
		[ExcelField( "villagers", "identifier" )]
		[TypeConverter( typeof( ExcelFieldConverter ) )]
		public string villager_id { get; set; }

		/// <summary>
		/// Set only by Execute. It keeps its previous or default value when no villager matched.
		/// </summary>
		MongoId _removedVillagerId;

		public override void Execute(Dictionary<GlobalActionParam, System.Object> globalActionParams)
		{

			var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();

			IEnumerable<Core.Game.Entities.GameEntity> entities = instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			Core.Game.Entities.GameEntity entity = entities.FirstOrDefault(e => e.GetModule<VillagerDataProvider>().Template.Id == villager_id);

			if (entity != null)
			{
				_removedVillagerId = entity.GetModule<VillagerDataProvider>().Data.Id;

                // Dialogue and interaction are switched off before the job is queued, so both stop
                // as soon as the villager starts leaving.
                ServiceLocator.Instance.GetService<IDialogueManager>().DeregisterDialogProvider(entity.GetModule<VillagerDataProvider>());
				entity.GetModule<EntityInteractionModule>().DisableInteraction = true;
                entity.GetModule<AgentModule>().AddBehaviourJob(new MoveToPortalAndRemoveJob(entity), false);
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new HideContextMenuMessage(this, null));
            }

          
		}

		protected override void AddParams(Dictionary<string, System.Object> backendParams)
		{
			base.AddParams(backendParams);

			// Dictionary.Add throws if the key already exists, so backendParams must not already
			// contain villager_instance_id.
			backendParams.Add("villager_instance_id", _removedVillagerId);
		}
	}
}
