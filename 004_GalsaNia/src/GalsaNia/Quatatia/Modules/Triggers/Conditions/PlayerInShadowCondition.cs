/*
 * Trigger condition that subscribes to PlayerInShadowChangedMessage during Init and sets Progress
 * from each message, compared against the in_shadow setting.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Extension.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions { 

	public class PlayerInShadowCondition : VOCondition {
		
		public PlayerInShadowCondition() {
		}

		[JsonProperty("in_shadow")]
		public bool InShadow { get; set; }

		/// <summary>
		/// Always 0; Progress changes only through the message handler.
		/// </summary>
		protected override int CalcProgress() {
			return 0;
		}

		protected override void Init() {
			Subscribe(_bus.Subscribe<PlayerInShadowChangedMessage>(OnPlayerInShadowChanged));
		}

		/// <summary>
		/// Progress mirrors whether the latest message matches the in_shadow setting.
		/// </summary>
		private void OnPlayerInShadowChanged(PlayerInShadowChangedMessage msg) {
			if (msg.InShadow == InShadow) {
				Progress = 1;
			} else {
				Progress = 0;
			}
		}
	}

}
