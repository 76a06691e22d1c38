/*
 * Quest condition counting entries into the world trigger whose Id equals trigger_id. Each
 * matching enter message adds one to Progress, and any matching exit or disable message sets it
 * back to 0, so Progress starts again from 0 after the player leaves. CalcProgress reports
 * Progress as it is.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Atmo.Trigger;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class PlayerEntersWorldTriggerCondition : VOCondition
    {
		public string trigger_id{ get; set; }

        protected override int CalcProgress()
        {
            return Progress;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<PlayerEnteredWorldTriggerMessage>(OnTriggerEntered ) );
        }

        private void OnTriggerEntered(PlayerEnteredWorldTriggerMessage msg)
        {
            if (trigger_id == msg.Trigger.Id)
            {
                if (msg.PlayerInTrigger)
                    Progress++;
                else
                    Progress = 0;
            }
        }
    }
}
