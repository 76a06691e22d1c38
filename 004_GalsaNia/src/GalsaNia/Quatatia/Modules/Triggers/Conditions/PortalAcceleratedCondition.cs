/*
 * Statistic change condition that watches the portal_accelerated field and takes its task text
 * from localization.
 */
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions {
	public class PortalAcceleratedCondition : StatisticChangedCondition {

		protected override string StatisticField {
			get { return "portal_accelerated"; }
		}

		public override string GetTaskText() {
			return Loca.Get("portals_opened_text");
		}
	}
}
