/*
 * A trigger action that turns one entity towards another after a delay. Execute only starts a
 * coroutine through ICoroutineStarter. After delay_seconds the coroutine resolves the agent
 * (player, advisor, or villager by template id) and the target (player, advisor, then park object
 * by template id, then villager by template id), and calls RotateAgentToEntity. The lookups run
 * after the wait, so they see the entities present at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using UnityEngine;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class RotateTowardsEntityAction : VOAction
	{
		[TypeConverter (typeof(SpeakerConverter))]
		[JsonProperty("agent_id")]
		public string AgentId { get; set; }

		[JsonProperty("target_id")]
		public string TargetId { get; set; }

		/// <summary>
		/// It has no JsonProperty attribute, so Json.NET binds it under its own name,
		/// delay_seconds.
		/// </summary>
		public float delay_seconds { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			ServiceLocator.Instance.GetService<ICoroutineStarter>()
				.StartCoroutine(DelayEvent());
		}
		
		private IEnumerator DelayEvent()
		{
			yield return new WaitForSeconds(delay_seconds);

			GameEntity agentEntity = null;
            
			if (AgentId == "player")
			{
				agentEntity = PlayerModule.Instance.Owner;
			}
			else if (AgentId == "advisor")
			{
				agentEntity = AdvisorModule.Instance.Owner;
			}
			else
			{
				var agentEntities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
					.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);

				agentEntity = agentEntities
					.FirstOrDefault(e => 
						e.GetModule<VillagerDataProvider>().Template.Id == AgentId);
			}

			
			GameEntity targetEntity = null;
			
			if (TargetId == "player")
			{
				targetEntity = PlayerModule.Instance.Owner;
			}
			else if (TargetId == "advisor")
			{
				targetEntity = AdvisorModule.Instance.Owner;
			}
			else
			{
				var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntities();

				targetEntity = entities.FirstOrDefault(each =>
					each.HasModule<ParkObjectDataProvider>() && each.GetModule<ParkObjectDataProvider>().Template.Id == TargetId);

				// A park object wins over a villager with the same template id; villagers are
				// searched only when no park object matches.
				if (targetEntity == null)
				{
					var villagerEntities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
						.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);

					targetEntity = villagerEntities
						.FirstOrDefault(e =>
							e.GetModule<VillagerDataProvider>().Template.Id == TargetId);
				}
			}

			// If either entity is missing, the action does nothing and raises no error here.
			if (agentEntity != null && targetEntity != null)
			{
				agentEntity.GetModule<AgentModule>().RotateAgentToEntity(targetEntity);
			}
		}
	}
}
