/*
 * Trigger action that updates the gamble manager's data using the current time, without reading
 * global parameters or adding backend parameters.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class UnlockGambleAction : VOAction
    {
        public UnlockGambleAction()
        {
        }

        public override void Execute( Dictionary<GlobalActionParam, object> globalActionParams )
        {
            var manager = ServiceLocator.Instance.GetService<GambleManager>();
            // The time is read once, so both arguments carry the same value.
            var now = EpochTime.NOW();
            manager.UpdateGambleData(now, now);
        }

        protected override void AddParams( Dictionary<string, object> backendParams )
        {
        }
    }
}
