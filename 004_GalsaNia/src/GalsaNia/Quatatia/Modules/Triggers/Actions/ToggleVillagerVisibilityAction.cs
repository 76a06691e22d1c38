/*
 * Shows or hides the player, the advisor or a villager by activating or deactivating the prefab
 * instance behind its MeshRenderModule renderer. The agent is resolved the same way as in the
 * waypoint action: "player" and "advisor" map to the singleton owners, and other ids map to
 * villager template ids in the current instance. Making an agent visible also resets its animation
 * to the "default" state.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using UnityEngine;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class ToggleVillagerVisibilityAction : VOAction
	{
		//=================================
		// properties
		//=================================
		[TypeConverter(typeof(SpeakerConverter))]
		[JsonProperty("villager_id")]
		public string    AgentId         { get; set; }
		public bool      visible         { get; set; }

		//=================================
		// public methods
		//=================================

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			GameEntity agent = null;

			if(AgentId == "player")
			{
				agent = PlayerModule.Instance.Owner;
			}
			else if(AgentId == "advisor")
			{
				agent = AdvisorModule.Instance.Owner;
			}
			else
			{
				var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
				agent = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == AgentId);
			}
			
			if(agent != null)
			{
			    ((agent.Renderer as MeshRenderModule)).PrefabInstance.SetActive(visible);

				// After the prefab is reactivated, the AutoAnimationController forces the visual
				// state to "default" with no completion callback, and the Animator's "default"
				// bool is set. Hiding the agent touches neither of these.
				if(visible)
				{
					((agent.Renderer as MeshRenderModule)).PrefabInstance.GetComponent<AutoAnimationController>().SetVisualState("default", (AnimationCompleteCallback)null, true);
					((agent.Renderer as MeshRenderModule)).PrefabInstance.GetComponent<Animator>().SetBool("default", true);
				}
			}
		}
	}
}
