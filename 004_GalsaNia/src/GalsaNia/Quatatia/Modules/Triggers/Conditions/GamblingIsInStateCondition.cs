/*
 * Condition that counts gamble state changes into a configured state. The target comes from JSON
 * as a state name, and every GambleStateChangedMessage carrying that state adds one to Progress,
 * while CalcProgress itself always returns 0.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using GalsaNia.Quatatia.Modules.Triggers;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class GamblingIsInStateCondition : VOCondition
    {
        private GambleModule.GambleState _gambleState;

        public GamblingIsInStateCondition()
        {
        }

        [JsonProperty("gamble_state")]
        public string GambleState
        {
            get {
                return _gambleState.ToString();
            }

            set {
                // Enum.Parse is case-sensitive here and throws for null or for a name that is not
                // a GambleState member.
                _gambleState = (GambleModule.GambleState) Enum.Parse(typeof(GambleModule.GambleState), value);
            }
        }

        protected override int CalcProgress()
        {
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<GambleStateChangedMessage>(OnGambleStateChanged));
        }

        private void OnGambleStateChanged( GambleStateChangedMessage msg )
        {
            if (_gambleState == msg.State)
            {
                Progress++;
            }
        }
    }
}
