using System;
using System.Collections.Generic;

namespace GalsaNia.Animations.Config
{
    /// <summary>
    /// One animation of a state. Name is the clip the resource provider loads; a TargetSate makes
    /// it a transition: when it starts, the controller moves to that state. Strings start empty,
    /// as Unity deserializes them, so an unset Id matches no "masterAnim" property.
    /// </summary>
    [Serializable]
    public class AutoAnimationAnimConfig
    {
        public string Id = string.Empty;
        public string Name = string.Empty;
        public string TargetSate = string.Empty;
        public PropertyCollection Properties = new PropertyCollection();
        public List<AnimationEventConfig> Events = new List<AnimationEventConfig>();
    }
}
