using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Error
{
    /// <summary>
    /// Reasons that end the running session; each member beyond the first states its own cause
    /// below.
    /// </summary>
    public enum TerminateError
    {
        /// <summary>
        /// Any exception that nothing else caught ends the session under this reason.
        /// </summary>
        UncaughtException,

        // any communication issue that results in a corrupt task data
        CriticalCommunicationFault,

        // any communication issue that results in a stuck process
        CriticalCommunicationTimeout,

        // server or client got out of sync, forced restart/reconnect required
        ForceRestart,

        // maintenance mode is enabled on the backend
        Maintenance
    }
}
