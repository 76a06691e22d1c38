/*
 * Wraps one AbstractDebugCommandVariation in a single command type, "debugFunction". The
 * variation's sub-command name and data go into the request, and local execution and the success
 * callback are delegated to the variation.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;

using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class DebugCommand : AbstractCommand
    {
        private AbstractDebugCommandVariation _variation;

        public DebugCommand(AbstractDebugCommandVariation debugVariation)
        {
            _variation = debugVariation;
        }

        public override string CommandName
        {
            get { return "debugFunction"; }
        }

        protected override void AddTransferData( Dictionary<string, object> data )
        {
            data["subcommand"] = _variation.SubCommand;
            data["subdata"] = _variation.Data;
        }

        protected override void ExecuteCommand()
        {
            _variation.ExecuteCommand();
        }

        /// <summary>
        /// Only ActionDone is forwarded; failures go through the base class's handling, not the
        /// variation.
        /// </summary>
        public override void ActionDone( ExecutionBatchResult result )
        {
            _variation.ActionDone(result);
        }
    }
}
