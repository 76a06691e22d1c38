/*
 * Trigger action that publishes PortalOpenedMessage when open_portal is true and
 * PortalClosedMessage otherwise, on the global message bus with itself as sender; it changes no
 * portal state directly and does not read the action parameters.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable]
	public class TogglePortalAction : VOAction
	{
		public TogglePortalAction() : base() {}

		/// <summary>
		/// Defaults to false, so an action that never sets it publishes the closed message.
		/// </summary>
		public bool open_portal { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			if (open_portal)
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PortalOpenedMessage(this));
			}
			else
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PortalClosedMessage(this));
			}
		}
	}
}
