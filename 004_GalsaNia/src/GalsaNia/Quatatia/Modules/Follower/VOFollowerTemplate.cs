/*
 * A follower template whose ability list, which may be null, drives data extension and extra
 * modules in the follower factory.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Follower
{
    [Serializable]
    public class VOFollowerTemplate : VOParkObjectTemplate
    {
        public List<IFollowerAbility> Abilities { get; set; }
    }
}
