/*
 * Park service loaded as an IGraphLoader. Load takes an optional callback, which is null when
 * omitted, and the service exposes park data, an initialization flag, the entity manager and
 * levels.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
    public interface IParkManager : IGraphLoader
    {
        VOPark ParkData { get; }

        void Load(Action callback = null);
        void DeInitialize();

        bool IsInitialized { get; }

        IEntityManager EntityManager { get; }

        IEnumerable<LevelInfo> Levels { get; }
    }

}
