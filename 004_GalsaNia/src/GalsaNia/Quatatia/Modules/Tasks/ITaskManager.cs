/*
 * Task store that lists tasks, finds one by template id, and adds, removes and logs tasks;
 * AddNewTask takes zero or more TaskFlag values through params.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public interface ITaskManager
    {
        IEnumerable<ITask> GetTasks();
        ITask GetTaskByTemplateId(MongoId taskTemplateId);
        ITask AddNewTask(MongoId taskTemplateId, MongoId providerId, params TaskFlag[] flags);
        void RemoveTask(ITask task);
        void CreateLogEntry(ITask task);
    }
}
