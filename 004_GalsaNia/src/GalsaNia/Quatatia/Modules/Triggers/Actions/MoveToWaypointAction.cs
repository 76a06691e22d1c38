/*
 * Resolves the agent named by AgentId and queues a walking job that takes it to the waypoint named
 * by WaypointIdentifier. The literal ids "player" and "advisor" map to the owners of the player
 * and advisor singleton modules. Any other value is matched against villager template ids in the
 * current instance, and when nothing matches the action does nothing.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class MoveToWaypointAction : VOAction
	{
		[TypeConverter(typeof(SpeakerConverter))]
		[JsonProperty("villager_id")]
		public string    AgentId         { get; set; }
		[TypeConverter(typeof(WaypointFieldConverter))]
		public string    WaypointIdentifier { get; set; }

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
				// FirstOrDefault returns the first villager whose template id matches, so two
				// villagers that share a template resolve to whichever the entity manager lists
				// first.
				agent = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == AgentId);
			}
			
			if(agent != null)
			{
				agent.GetModule<AgentModule>().AddBehaviourJob(new MoveToWaypointJob(agent, MoveSpeed.Walk, WaypointIdentifier), false);
			}
		}
	}
}
