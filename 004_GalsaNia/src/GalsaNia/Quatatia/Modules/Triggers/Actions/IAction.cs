/*
 * Executable action: Execute takes values keyed by GlobalActionParam, MayExecute returns a bool
 * with an out reason, and JSON goes through IActionConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [JsonConverter(typeof(IActionConverter))]
    public interface IAction
    {
        void Execute(Dictionary<GlobalActionParam, object> globalActionParams);
        Dictionary<string, object> GetParams();
        bool MayExecute(out string reason);
    }
}
