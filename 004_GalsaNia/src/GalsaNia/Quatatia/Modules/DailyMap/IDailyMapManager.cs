/*
 * Portal contract: enabled and open flags, the next opening as an EpochTime, and calls to enable,
 * open, close and enter the portal.
 */
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.DailyMap
{
	public interface IDailyMapManager
	{
		bool PortalEnabled { get; }
		bool PortalOpen { get; }
        EpochTime NextPortalOpens { get; }

        void EnablePortal();
        void OpenPortal();
        void ClosePortal();

		void EnterPortal();
    }
}
