/*
 * Tip with an id, a name and an ordered list of VOTipStep entries.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Tips
{
    public interface ITip
    {
        MongoId Id { get; }
        List<VOTipStep> Steps { get; }
        string Name { get; }
    }
}
