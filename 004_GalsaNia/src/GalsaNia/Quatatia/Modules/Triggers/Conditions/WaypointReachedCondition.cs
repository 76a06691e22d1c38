/*
 * Counts arrivals of a given agent at a named waypoint. Each WaypointReachedMessage for
 * WaypointIdentifier raises Progress by one when its entity is the player, the advisor, or the
 * villager that AgentId names. CalcProgress just returns the stored Progress, so the count changes
 * only through these messages.
 */
using GalsaNia.Quatatia.Modules.Agents.Jobs.Messages;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class WaypointReachedCondition : VOCondition
	{
		//=================================
		// properties
		//=================================
		[TypeConverter(typeof(SpeakerConverter))]
		[JsonProperty("villager_id")]
		public string    AgentId           { get; set; } // player, advisor or villager

		[TypeConverter(typeof(WaypointFieldConverter))]
		public string    WaypointIdentifier { get; set; }

		//=================================
		// protected methods
		//=================================
		protected override int CalcProgress()
		{
			return Progress;
		}

		protected override void Init()
		{
			Subscribe(_bus.Subscribe<WaypointReachedMessage>(OnWaypointReached));
		}

		private void OnWaypointReached(WaypointReachedMessage msg)
		{
			if(msg.WaypointIdentifier == WaypointIdentifier)
			{
				// The villager branch is tried whenever the first two branches do not match. So
				// "player" and "advisor" still fall through to a template id comparison.
				if(AgentId == "player" && msg.Entity.HasModule<PlayerModule>()) { Progress++; }
				else if(AgentId == "advisor" && msg.Entity.HasModule<AdvisorModule>()) { Progress++; }
				else if(msg.Entity.HasModule<VillagerDataProvider>() && msg.Entity.GetModule<VillagerDataProvider>().Template.Id == AgentId) { Progress++; }
			}
		}
	}
}
