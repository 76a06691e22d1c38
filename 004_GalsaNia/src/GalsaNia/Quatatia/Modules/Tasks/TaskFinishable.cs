/*
 * Callback signature receiving a single ITask.
 */
namespace GalsaNia.Quatatia.Modules.Tasks
{
    public delegate void TaskFinishable(ITask task);
}
