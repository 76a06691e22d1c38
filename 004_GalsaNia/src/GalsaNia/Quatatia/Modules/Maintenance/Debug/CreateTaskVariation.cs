/*
 * Requests creation of a task from a template; the constructor's request holds the template id and
 * a daily flag. Once the server answers, every returned task is added to the local task manager,
 * and nothing is done locally before that.
 */
using System.Collections.Generic;

using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug {
    public class CreateTaskVariation : AbstractDebugCommandVariation {
        private EnsuredService<ITaskManager> _manager = new EnsuredService<ITaskManager>();

        public CreateTaskVariation( VOTaskTemplate template,
            bool daily = true ) {
            _data.Add("task_id", template.Id);
            _data.Add("is_daily", daily);
        }

        public override string SubCommand {
            get { return "createTask"; }
        }

        public override void ActionDone( ExecutionBatchResult result ) {
            base.ActionDone(result);
            // result.data must serialize to a JSON list of tasks. The as-cast needs the registered
            // ITaskManager to be a TaskManager; otherwise it yields null and AddTask throws.
            var tasks = Converter.DeserializeObject<List<Task>>(result.data.ToString());
            foreach (var t in tasks) {
                (_manager.Service as TaskManager).AddTask(t);
            }
        }
    }
}
