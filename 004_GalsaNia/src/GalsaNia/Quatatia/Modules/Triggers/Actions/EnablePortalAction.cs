/*
 * Trigger action that enables the portal through the daily map manager taken from the global
 * service locator; the action parameters are not read.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
	public class EnablePortalAction : VOAction
	{
		public EnablePortalAction() : base() {}

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
            IDailyMapManager mapManager = ServiceLocator.Instance.GetService<IDailyMapManager>();
            mapManager.EnablePortal();
		}
	}
}
