/*
 * Read-only view of park instances: the main, friend and current instances, all instances, flags
 * for main, own and switching state, and the MapTheme.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Terrain;

namespace GalsaNia.Quatatia.Park
{
    public interface IInstanceManager
    {
        Instance Main { get; }
        Instance Friend { get; }

        Instance Current { get; }
        IEnumerable<Instance> Instances { get; }
        bool IsMain { get; }
        bool IsOwn { get; }
        bool Switching { get; }
        MapTheme Theme { get; }
    }
}
