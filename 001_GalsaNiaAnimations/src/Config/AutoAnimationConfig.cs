using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Animations.Config
{
    /// <summary>
    /// The states of one animated object. A controller merges all of its configs into one: states
    /// of the same name pool their animations, in config order.
    /// </summary>
    [Serializable]
    public class AutoAnimationConfig
    {
        public List<AutoAnimationStateConfig> States = new List<AutoAnimationStateConfig>();

        /// <summary>
        /// Adds the other config's states; the configs' own lists are left unchanged.
        /// </summary>
        public void Merge(AutoAnimationConfig other)
        {
            foreach (AutoAnimationStateConfig state in other.States)
            {
                AutoAnimationStateConfig merged = GetState(state.Name);
                if (merged == null)
                {
                    merged = new AutoAnimationStateConfig { Name = state.Name };
                    States.Add(merged);
                }
                merged.Animations.AddRange(state.Animations);
            }
        }

        /// <summary>
        /// The first state of that name, or null.
        /// </summary>
        public AutoAnimationStateConfig GetState(string name)
        {
            return States.FirstOrDefault(state => state.Name == name);
        }

        /// <summary>
        /// The first animation of any state, in state order, that matches; null if none does.
        /// </summary>
        public AutoAnimationAnimConfig GetAnimationWhere(Func<AutoAnimationAnimConfig, bool> predicate)
        {
            return States.SelectMany(state => state.Animations).FirstOrDefault(predicate);
        }
    }
}
