/*
 * Trigger condition on the keyed or unkeyed opening counter that OpenContainerCommand increments,
 * with KeyNeeded choosing which one.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class ContainerOpenedByTypeCondition : StatisticChangedCondition
    {
        public ContainerOpenedByTypeCondition()
        {
            
        }

        [JsonProperty("key_needed")]
        public bool KeyNeeded { get; set; }
        protected override string StatisticField
        {
            get {
                // These names match exactly the two statistics OpenContainerCommand increments,
                // keyed and unkeyed.
                if (KeyNeeded)
                {
                    return "containers_opened_key";
                }
                else
                {
                    return "containers_opened_no_key";
                }
            }
        }

        public override string GetTaskText()
        {
            // For example, KeyNeeded true gives the key "containers_with_key_opened_text".
            return Loca.Get("containers_" + (KeyNeeded ? "with_key" : "without_key") + "_opened_text");
        }
    }
}
