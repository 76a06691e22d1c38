/*
 * Trigger action that publishes a HideContextMenuMessage with itself as sender and null as the
 * second argument. It ignores the global parameters.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Core.Service;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class HideContextMenuAction : VOAction
    {
        public HideContextMenuAction() : base()
        {

		}

        override public void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
			var serviceLocator = ServiceLocator.Instance;
			var msgBus = serviceLocator.GetService<Core.Messages.IMessageBus>();
			msgBus.Publish(new HideContextMenuMessage(this, null));

        }
    }
}
