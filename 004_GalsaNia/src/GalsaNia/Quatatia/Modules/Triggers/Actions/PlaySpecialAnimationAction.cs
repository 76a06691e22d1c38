/*
 * A trigger action, configured from JSON, that queues a SpecialAnimationJob on an agent. The agent
 * id picks the player, the advisor or the first villager whose template id matches. A non-empty
 * animation_name plays a one-shot animation; otherwise animation_state plays as a visual state.
 * When a rotation target resolves, RotateAgentToEntity turns the positions into a yaw that the job
 * rotates to before playing. If no target is set or found, the animation plays in place, and
 * nothing is queued when the agent is not found.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Helpers;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Newtonsoft.Json;
using System.ComponentModel;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Core.Util;
using System.Linq;
using GalsaNia.Animations;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class PlaySpecialAnimationAction : VOAction
	{
		/// <summary>
		/// Set by Execute and read later by AddParams, so the reported villager id is the one the
		/// last Execute resolved.
		/// </summary>
		private GameEntity _entity;

		[TypeConverter (typeof(SpeakerConverter))]
		[JsonProperty("agent_id")]
		public string AgentId { get; set; }
		
		[JsonProperty("animation_name")]
		public string AnimationName { get; set; }

		[JsonProperty("animation_state")]
		public string AnimationState { get; set; }
		
		[JsonProperty("rotation_target_entity")]
		public string RotationTargetId { get; set; }
		
		[JsonProperty("remove_after_play")]
		public bool RemoveAfterPlay { get; set; }
		
		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			//Get Agent Entity
			if (AgentId == "player")
			{
				_entity = PlayerModule.Instance.Owner;
			}
			else if (AgentId == "advisor")
			{
				_entity = AdvisorModule.Instance.Owner;
			}
			else
			{
				var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
					.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);

				// Only entities with a VillagerDataProvider are compared; if none matches, _entity
				// stays null and no job is queued.
				_entity = entities
					.FirstOrDefault(e => 
						e.HasModule<VillagerDataProvider>() && 
					    e.GetModule<VillagerDataProvider>().Template.Id == AgentId);
			}

			
			//Play special animation either with target to rotate towards or without target
			if (!string.IsNullOrEmpty(RotationTargetId))
			{
				GameEntity targetEntity = null;
				
				if (RotationTargetId == "player")
				{
					targetEntity = PlayerModule.Instance.Owner;
				}
				else if (RotationTargetId == "advisor")
				{
					targetEntity = AdvisorModule.Instance.Owner;
				}
				else
				{
					var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntities();

					// Rotation targets other than player or advisor are looked up only among park
					// objects by template id; a miss leaves the target null and the animation
					// plays without rotation.
					targetEntity = entities.FirstOrDefault(each =>
						each.HasModule<ParkObjectDataProvider>() && each.GetModule<ParkObjectDataProvider>().Template.Id == RotationTargetId);
				}

				if (_entity != null && targetEntity != null)
				{
					
					if (!string.IsNullOrEmpty(AnimationName))
					{
						_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationName, false, RotateAgentToEntity(_entity, targetEntity), RemoveAfterPlay), false);
					}
					else
					{
						_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationState, true, RotateAgentToEntity(_entity, targetEntity), RemoveAfterPlay), false);
					}
				}
				else if (_entity != null)
				{
					if (!string.IsNullOrEmpty(AnimationName))
					{
						_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationName, false, RemoveAfterPlay), false);
					}
					else
					{
						_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationState, true, RemoveAfterPlay), false);
					}
				}
			}
			else if (_entity != null)
			{
				if (!string.IsNullOrEmpty(AnimationName))
				{
					_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationName, false, RemoveAfterPlay), false);
				}
				else
				{
					_entity.GetModule<AgentModule>().AddBehaviourJob(new SpecialAnimationJob(AnimationState, true, RemoveAfterPlay), false);
				}
			}
		}

		private Vector3 RotateAgentToEntity(GameEntity agent, GameEntity entity)
        {
            // The agent's position comes from its spatial X and Y. The target is its centre cell
            // shifted by half a cell in X and by minus half a cell in Y.
            Vector2 agentPosition = new Vector2(agent.Spatial.X, agent.Spatial.Y);
            Vector2 targetPosition = new Vector2(entity.Spatial.CenterCell.X + 0.5f, entity.Spatial.CenterCell.Y - 0.5f);

            Vector2 distance = targetPosition - agentPosition;

            float angle = Mathf.Atan2(distance.y, distance.x);

            // Atan2 gives -180 to 180 degrees after conversion, and adding 90 turns facing along
            // +y into 180. Example: an offset of (-1,-1) gives -135, plus 90 is -45, which wraps
            // to 315.
            float target_angle = angle * 57.29578f + 90;

            if (target_angle < 0f)
            {
                target_angle = 360 + target_angle;
            }

            // Only the yaw in the Y component is set, and SpecialAnimationJob receives it as its
            // rotation target.
            return new Vector3(0f, target_angle, 0f);
        }

		protected override void AddParams(Dictionary<string, object> backendParams)
		{
			base.AddParams(backendParams);
			
			// Player and advisor agents add no villager id, and neither does a call made before
			// Execute has found an entity.
			if (_entity != null && _entity.HasModule<VillagerDataProvider>())
			{
				backendParams.Add("villager_instance_id", _entity.GetModule<VillagerDataProvider>().Data.Id);
			}
		}
	}
}
