/*
 * Trigger action that locks or unlocks player movement. A true enable_movement publishes an
 * unset-lock message and false publishes a set-lock message, both for the Trigger lock type.
 */
using System.Collections.Generic;
using GalsaNia.Core;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Player.Messages;
using Newtonsoft.Json; 

namespace GalsaNia.Quatatia.Modules.Triggers.Actions {
	[System.Serializable]
	public class TogglePlayerMovementAction : VOAction {
		public bool enable_movement { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams) {
			if (enable_movement) {
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new UnSetMovementLockMessage(this, GalsaNia.Quatatia.Dude.MovementLockType.Trigger));
			} else {
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new SetMovementLockMessage(this, GalsaNia.Quatatia.Dude.MovementLockType.Trigger));
			}
		}
	}
}
