/*
 * Describes a park extension as read-only data: a MongoId, a price, level, range, previous
 * extension ids and a three-part cell. InitiallyUnlocked alone is settable. IShadowInfluenced adds
 * a single InShadows flag.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Extension
{
    public interface IParkExtension
    {
        MongoId id { get; }
        IBasePrice Price { get; }
        int Level { get; }
        int Range { get; }
        List<string> PrevExtensions { get; }

        int CellX { get; }
        int CellY { get; }
        int CellZ { get; }

        bool InitiallyUnlocked { get; set; }
    }

    public interface IShadowInfluenced
    {
        bool InShadows { get; }
    }
}
