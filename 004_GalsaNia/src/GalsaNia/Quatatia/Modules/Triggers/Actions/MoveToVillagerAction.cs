/*
 * Trigger action that turns a speaker id into a game entity and calls that entity's interaction
 * move. The ids "player" and "advisor" map to the owners of the player and advisor module
 * instances. Any other value is matched against villager template ids in the current instance. A
 * found entity gets MoveAndDoSomething with an empty action and null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Core.Service;
using GalsaNia.Core.Game.Entities;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
	public class MoveToVillagerAction : VOAction
	{
		[JsonProperty( PropertyName = "villager_id" )]
		[TypeConverter( typeof( SpeakerConverter ) )]
		public string AgentId { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			GameEntity entity = null;
			if(AgentId == "player")
				entity = PlayerModule.Instance.Owner;
			else if (AgentId == "advisor")
				entity = AdvisorModule.Instance.Owner;

			else
			{
				IEnumerable<GameEntity> entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
				// When nothing matches, entity stays null and the action does nothing.
				entity = entities.FirstOrDefault(e => e.GetModule<VillagerDataProvider>().Template.Id == AgentId);
			}

            if (entity != null)
            {
                entity.GetModule<EntityInteractionModule>().MoveAndDoSomething(() =>
                {
                  
                }, null);
            }
		}
	}
}
