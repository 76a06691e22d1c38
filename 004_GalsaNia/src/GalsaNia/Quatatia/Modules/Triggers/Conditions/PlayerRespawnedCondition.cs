/*
 * Trigger condition that pulses its progress to 1 and straight back to 0 on every respawn message,
 * so it counts as met only at that moment; CalcProgress always reports 0.
 */
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Triggers;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class PlayerRespawnedCondition : VOCondition 
	{
		public PlayerRespawnedCondition()
		{

		}

		protected override int CalcProgress()
		{
			return 0;
		}

		protected override void Init()
		{
			Subscribe(_bus.Subscribe<DudeRespawnedMessage>(OnPlayerRespawned));
		}

		private void OnPlayerRespawned(DudeRespawnedMessage msg)
		{
			Progress = 1;
			Progress = 0;
		}
	}
}
