/*
 * Message creation outcomes start at SUCCESS = 1, so the errors run from 2 to 8, with ERROR_SPAM
 * at 6 and ERROR_DOUBLE at 7.
 */
namespace GalsaNia.Quatatia.Modules.Friends.Backend
{
    public enum CreateMessageResult
    {
        SUCCESS = 1,
        ERROR_UNKNOWN_RECIPIENT,
        ERROR_DEACTIVATED,
        ERROR_BLOCKED,
        ERROR_CONNECTION_FAULT,
        ERROR_SPAM,
        ERROR_DOUBLE,
        ERROR_IGNORE
    }
}
