/*
 * Trigger action that forwards visible and start_animation in a TogglePlayerVisibilityMessage.
 * PlayerModule handles the message, and a non-empty start_animation on show delays the reveal
 * until that animation starts.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions {
	[System.Serializable]
	public class TogglePlayerVisibilityAction : VOAction {
		public bool visible { get; set; }
		public string start_animation { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams) {
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TogglePlayerVisibilityMessage(this, visible, start_animation));
		}
	}
}
