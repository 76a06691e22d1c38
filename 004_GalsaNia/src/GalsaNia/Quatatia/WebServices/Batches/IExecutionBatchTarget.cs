using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.WebServices.Batches
{
    /// <summary>
    /// Should be passed along with the DTO to server request so that a proper callback can be called once the respond returned.
    /// </summary>
    public interface IExecutionBatchTarget
    {
        GameEntity GetEntity();

        /// <summary>
        /// Both callbacks receive an ExecutionBatchResult; success goes to ActionDone, failure to
        /// ActionFailed.
        /// </summary>
        void ActionDone(ExecutionBatchResult result);

        void ActionFailed(ExecutionBatchResult result);
    }
}
