/*
 * Counts game-start messages flagged as a first start. Progress starts at 0 on registration and
 * each such message adds one, so a first start that happened before registration does not count.
 */
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class FirstGameStartCondition : VOCondition
    {

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<GameStartMessage>(OnGameStart));
        }

        private void OnGameStart(GameStartMessage msg)
        {
	        if (msg.First) {
		        Progress++;
	        }
        }

        public override string GetTaskText ()
        {
            return Loca.Get("condition_first_game_start_text");
        }
    }
}
