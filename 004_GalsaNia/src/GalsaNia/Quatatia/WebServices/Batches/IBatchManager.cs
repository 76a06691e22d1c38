/*
 * Runs an execution batch together with its request data, and exposes a LazyBatch instance.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.WebServices.Batches
{
    public interface IBatchManager
    {
        void ExecuteBatch(ExecutionBatch batch, List<Dictionary<string, object>> data);

        ExecutionBatch LazyBatch { get; }
    }
}
