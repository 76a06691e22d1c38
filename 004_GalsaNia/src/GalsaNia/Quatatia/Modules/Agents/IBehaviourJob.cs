/*
 * Job contract run against an entity and its IAgentController: Start, Update with a delta time,
 * IsDone and Stop, plus settable DoneForced and JobStarted flags. The pausable variant adds Pause
 * and Resume with the same arguments.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public interface IBehaviourJob
	{
		void Start (GameEntity entity, IAgentController controller);
		void Stop (GameEntity entity, IAgentController controller);
		bool IsDone (GameEntity entity, IAgentController controller);
		void Update (GameEntity entity, IAgentController controller, float dtime);

		bool DoneForced { get; set; }
		bool JobStarted { get; set; }
	}

	public interface IPausableBehaviourJob : IBehaviourJob
	{
		void Pause (GameEntity entity, IAgentController controller);
		void Resume (GameEntity entity, IAgentController controller);
	}
}
