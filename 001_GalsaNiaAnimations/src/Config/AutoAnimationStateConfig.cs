using System;
using System.Collections.Generic;

namespace GalsaNia.Animations.Config
{
    /// <summary>
    /// A visual state: the animations the controller picks from while in it, transitions to other
    /// states included.
    /// </summary>
    [Serializable]
    public class AutoAnimationStateConfig
    {
        public string Name = string.Empty;
        public List<AutoAnimationAnimConfig> Animations = new List<AutoAnimationAnimConfig>();
    }
}
