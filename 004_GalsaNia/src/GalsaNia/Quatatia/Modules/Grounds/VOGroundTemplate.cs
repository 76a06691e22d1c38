/*
 * Ground template with its list of transitions. Each transition names a target ground type, the
 * activities that can perform it, the XP it grants and the energy it needs.
 */
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.ValueObjects;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Grounds
{
    [Serializable]
    public class VOGroundTemplate : VOParkObjectTemplate
    {
        [Newtonsoft.Json.JsonProperty("ground_transitions")]
        public List<VOGroundTransition> GroundTransitions { get; set; }

        public VOGroundTransition GetTransitionToType(GroundType type)
        {
            // Returns the first transition to the type, or null if none exists; GroundTransitions
            // must not be null.
            foreach(VOGroundTransition transition in GroundTransitions)
            {
                if (transition.TargetGroundType == type)
                    return transition;
            }
            return null;
        }
    }

    [Serializable]
    public class VOGroundTransition
    {
        [Newtonsoft.Json.JsonProperty("target_ground_type")]
        public GroundType TargetGroundType { get; set; }

        [Newtonsoft.Json.JsonProperty("activity_types")]
        public List<ActivityType> ActivityTypes { get; set; }

        /// <summary>
        /// Binds by its property name, as it has no JsonProperty.
        /// </summary>
        public int Xp { get; set; }
        [Newtonsoft.Json.JsonProperty("needed_energy")]
        public int NeededEnergy { get; set; }
    }
}
