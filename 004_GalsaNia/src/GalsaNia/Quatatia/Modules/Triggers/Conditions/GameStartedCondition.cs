/*
 * Fulfilled once the game has started. On registration, CalcProgress reads the intro manager's
 * started flag. A later game-start message sets Progress to 1, so repeated starts never push it
 * above 1.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Quatatia.Modules.Windows.Scripts;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class GameStartedCondition : VOCondition
    {

        protected override int CalcProgress()
        {
            return ServiceLocator.Instance.GetService<IIntroManager>().GameStarted ? 1 : 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<GameStartMessage>(OnGameStart));
        }


        private void OnGameStart(GameStartMessage msg)
        {
            Progress = 1;
        }
    }
}
