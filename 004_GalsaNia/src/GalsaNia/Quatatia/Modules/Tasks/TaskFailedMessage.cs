/*
 * Bus message carrying the failed task and the sender; both are fixed at construction.
 */
using GalsaNia.Core.Messages;
using UnityEngine;
namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class TaskFailedMessage : MessageBase
    {
        public TaskFailedMessage(object sender, ITask task) : base(sender)
        {
            Task = task;
        }

        public ITask Task { get; private set; }
    }
}
