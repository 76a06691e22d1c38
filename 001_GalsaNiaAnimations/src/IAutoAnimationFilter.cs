using System.Collections.Generic;
using GalsaNia.Animations.Config;

namespace GalsaNia.Animations
{
    /// <summary>
    /// Picks the next animation a controller plays by itself from its current state's animations.
    /// </summary>
    public interface IAutoAnimationFilter
    {
        /// <summary>
        /// The chosen animation, or null to play none this time.
        /// </summary>
        AutoAnimationAnimConfig FilterAnimations(AutoAnimationController sender, IEnumerable<AutoAnimationAnimConfig> animations);
    }
}
