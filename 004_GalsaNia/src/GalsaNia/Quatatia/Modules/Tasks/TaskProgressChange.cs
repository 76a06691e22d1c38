/*
 * Callback signature carrying a task and the ICondition whose progress changed.
 */
using GalsaNia.Quatatia.Modules.Triggers.Conditions;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public delegate void TaskProgressChange(ITask task, ICondition condition);
}
