/*
 * Sends batch data under a batch id; executeBatch exposes the typed JSON call that returns an
 * ExecuteBatchResponse.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.WebServices.Batches
{
    public interface IBatchService
    {
        UpJsonCall<ExecuteBatchResponse> executeBatch { get; }

        void ExecuteBatch(List<Dictionary<string, object>> batchData, string batchId);
    }
}
