/*
 * Condition tracking whether the advisor is unlocked. Progress goes up by one when
 * AllInitializedMessage arrives while the advisor is already unlocked, and by one whenever
 * AdvisorUnlockedMessage arrives, while CalcProgress returns 0. The progress text and the task
 * text are the same localized string.
 */
using System;
using GalsaNia.Core.Application;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Advisor.Messages;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class AdvisorUnlockedCondition : VOCondition
    {
        public AdvisorUnlockedCondition()
        {
        }

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<AllInitializedMessage>(OnParkInitialized));
            Subscribe(_bus.Subscribe<AdvisorUnlockedMessage>(OnAdvisorEnabled));
        }

        private void OnParkInitialized(AllInitializedMessage msg)
        {
            // Relies on AdvisorModule.Instance having been set by the time AllInitializedMessage
            // arrives.
            if (AdvisorModule.Instance.Data.Unlocked)
            {
                Progress++;
            }
        }

        private void OnAdvisorEnabled(AdvisorUnlockedMessage msg)
        {
            Progress++;
        }

        public override string GetProgressText()
        {
            return GetTaskText();
        }

        public override string GetTaskText()
        {
            return Loca.Get("advisor_unlocked_text");
        }
    }
}
