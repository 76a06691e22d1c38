/*
 * Condition whose progress is 1 while GambleActive or PremiumGambleActive reports true, and 0
 * otherwise. Init caches the GambleManager, so it must run before CalcProgress.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class GambleActiveCondition : VOCondition
    {
        private GambleManager _manager;

        public GambleActiveCondition()
        {
        }

        protected override int CalcProgress()
        {
            return _manager.GambleActive() || _manager.PremiumGambleActive() ? 1 : 0;
        }

        protected override void Init()
        {
            _manager = ServiceLocator.Instance.GetService<GambleManager>();
        }
    }
}
