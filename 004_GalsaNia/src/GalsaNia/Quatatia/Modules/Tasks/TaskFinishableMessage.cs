/*
 * Bus message carrying a task that became finishable; TaskHighlightWidget recounts its badge when
 * it arrives.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class TaskFinishableMessage : MessageBase
    {
        public TaskFinishableMessage(object sender, ITask task) : base(sender)
        {
            Task = task;
        }

        public ITask Task { get; private set; }
    }
}
