/*
 * Picks one animation at random, weighted by each animation's "chance" property (default 0). A
 * random number in the range from 0 to the sum of chances is reduced by each weight in order, and
 * the animation that brings it to zero or below wins.
 */
using UnityEngine;
using System.Collections;
using GalsaNia.Animations.Config;
using System.Linq;
using System.Collections.Generic;

namespace GalsaNia.Animations
{
    public class SimpleAutoAnimationFilter : IAutoAnimationFilter 
    {

        public AutoAnimationAnimConfig FilterAnimations(AutoAnimationController sender, IEnumerable<AutoAnimationAnimConfig> animations)
        {
            // Count and ElementAt walk the sequence again on each call unless it is a list.
            int nrAnimations = animations.Count();
            float chanceTotal = 0;
            for (int i=0;i < nrAnimations; i++ )
            {
                AutoAnimationAnimConfig animation = animations.ElementAt(i);
                chanceTotal += animation.Properties.GetProperty<float>("chance", 0);
            }

            float rand = UnityEngine.Random.Range(0.0f, chanceTotal);
            // A total of 0 makes Range return 0, so no animation is chosen when all chances are
            // zero.
            if (rand == 0)
                return null;

            for (int i = 0; i < nrAnimations; i++)
            {
                AutoAnimationAnimConfig animation = animations.ElementAt(i);
                rand -= animation.Properties.GetProperty<float>("chance", 0);

                // Example: chances 1 and 3 give a total of 4; a roll of 2.5 becomes 1.5 after the
                // first and -1.5 after the second, so the second is chosen.
                if (rand <= 0)
                    return animation;
            }

            return null;

        }
    }
}
