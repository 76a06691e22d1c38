/*
 * Generator-side class registered for DeliverFishCondition. Its only override maps CalcStartCount
 * to "calc_start_count" in JSON and hides it from property browsers.
 */
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    [ConditionGenerator(typeof(DeliverFishCondition))]
    public class GeneratableDeliverFishCondition : VOGeneratableCondition
    {
        [BrowsableAttribute(false)]
        [JsonProperty("calc_start_count")]
        public override bool CalcStartCount { get; set; }
    }
}
