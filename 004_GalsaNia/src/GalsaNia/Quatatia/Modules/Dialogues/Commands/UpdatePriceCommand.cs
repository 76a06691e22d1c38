/*
 * Names a backend command "updateGamblePrice" and otherwise leaves every hook empty or forwarding
 * to AbstractCommand. The request therefore carries no extra fields, and whatever happens on
 * validation, success or failure comes from the base class.
 */
using System.Collections.Generic;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Dialogues.Commands
{
    /// <summary>
    /// Command to update the gamble price
    /// </summary>
    public class UpdatePriceCommand : AbstractCommand
    {
        public UpdatePriceCommand()
        {
        }

        public override string CommandName
        {
            get { return "updateGamblePrice"; }
        }

        /// <summary>
        /// No local effect: executing the command changes no client state.
        /// </summary>
        protected override void ExecuteCommand()
        {
        }

        protected override void AddTransferData( Dictionary<string, object> data )
        {
        }

        protected override void ValidateExecution()
        {
            base.ValidateExecution();
        }

        public override void ActionFailed( ExecutionBatchResult result )
        {
            base.ActionFailed(result);
        }
    }
}
