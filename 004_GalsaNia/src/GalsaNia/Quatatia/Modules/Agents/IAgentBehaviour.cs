/*
 * Agent behaviour contract: FillQueue receives a queue of IBehaviourJob entries, the owner entity,
 * the delta time and the controller, and ResetTime resets its timing.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public interface IAgentBehaviour
	{
		void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl);
		void ResetTime();
	}
}
