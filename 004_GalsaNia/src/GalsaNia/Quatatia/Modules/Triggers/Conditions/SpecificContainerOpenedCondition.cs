/*
 * Trigger condition on the per-template statistic "<id>_container_opened", which
 * OpenContainerCommand increments using the template Id.
 */
using System.ComponentModel;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Services;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class SpecificContainerOpenedCondition : StatisticChangedCondition
    {
        public SpecificContainerOpenedCondition()
        {
            
        }

        [ExcelField("containers", "identifier")]
        [JsonProperty("container_id")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        public string ContainerId { get; set; }
        protected override string StatisticField
        {
            // For example, ContainerId "c1" reads "c1_container_opened", and a null id reads
            // "_container_opened".
            get { return ContainerId + "_container_opened"; }
        }

        public override string GetTaskText()
        {
            // The text key is "container_" + id + "_opened_text".
            return Loca.Get("container_" + ContainerId + "_opened_text");
        }
    }
}
