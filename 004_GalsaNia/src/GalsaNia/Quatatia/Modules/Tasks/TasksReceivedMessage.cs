/*
 * Bus message with no payload; TaskHighlightWidget recounts its badge when it arrives.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class TasksReceivedMessage : MessageBase
    {
        public TasksReceivedMessage(object sender) : base(sender)
        {
        }
    }
}
