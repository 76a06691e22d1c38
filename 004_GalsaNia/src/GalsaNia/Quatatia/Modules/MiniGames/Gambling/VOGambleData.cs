/*
 * Gamble timing data from the server: the next regular and premium gamble times and the current
 * premium price.
 */
using System;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    [JsonObject]
    [Serializable]
    public class VOGambleData
    {
        [JsonProperty("next_gamble")] 
		public EpochTime NextGamble;

        [JsonProperty("next_premium_gamble")]
        public EpochTime NextPremiumGamble;
        
        [JsonProperty("current_premium_price")]
        public int CurrentPremiumPrice;

        /// <summary>
        /// Has no JSON name attribute and defaults to false.
        /// </summary>
        public bool ForceNotFirstGamble = false;
	}
}
