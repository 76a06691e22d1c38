/*
 * Condition whose progress is 1 while the daily map manager reports the portal open and 0
 * otherwise.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class PortalOpenCondition : VOCondition
	{
		private IDailyMapManager _dailyMapManager;

		protected override int CalcProgress()
		{
			return _dailyMapManager.PortalOpen ? 1 : 0;
		}

		protected override void Init()
		{
			_dailyMapManager = ServiceLocator.Instance.GetService<IDailyMapManager>();

			// Progress is recomputed whenever a portal-opened message arrives.
			Subscribe(_bus.Subscribe<PortalOpenedMessage>(OnPortalOpened));
		}

		private void OnPortalOpened(PortalOpenedMessage obj)
		{
			RefreshProgress();
		}
	}
}
