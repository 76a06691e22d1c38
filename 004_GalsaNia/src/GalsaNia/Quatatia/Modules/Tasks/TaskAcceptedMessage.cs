/*
 * Bus message carrying the accepted task and the sender; both are fixed at construction.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class TaskAcceptedMessage : MessageBase
    {
        public TaskAcceptedMessage(object sender, ITask task) : base(sender)
        {
            Task = task;
        }

        public ITask Task { get; private set; }
    }
}
