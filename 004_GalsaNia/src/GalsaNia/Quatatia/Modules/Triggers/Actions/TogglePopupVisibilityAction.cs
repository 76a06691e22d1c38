/*
 * Trigger action that publishes a popup-manager flag message to show or hide popups everywhere.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class TogglePopupVisibilityAction : VOAction
    {
        public TogglePopupVisibilityAction()
        {
        }

        public bool visible { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            var bus = ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>();
            // The flag is the inverse of visible: visible false sets HideEveryWhere, and visible
            // true clears it.
            bus.Publish(new SetPopupManagerFlagMessage(this,PopupFlag.HideEveryWhere, !visible));
        }
    }
}
