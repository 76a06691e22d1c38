/*
 * Reports whether a slow server request is still pending; the flag is fixed at construction.
 */
using GalsaNia.Core.Messages;

internal class WaitingForServerCommunicationMessage : MessageBase
{
    public WaitingForServerCommunicationMessage(object sender, bool waiting)
        : base(sender)
    {
        Waiting = waiting;
    }

    public bool Waiting { get; private set; }
}
