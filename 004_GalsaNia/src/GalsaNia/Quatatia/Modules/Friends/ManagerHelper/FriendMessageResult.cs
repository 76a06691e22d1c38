/*
 * Values 1, 6 and 7 equal CreateMessageResult's SUCCESS, ERROR_SPAM and ERROR_DOUBLE.
 */
namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    public enum FriendMessageResult
    {
        MESSAGE_RESULT_SUCCESS = 1,
        MESSAGE_RESULT_ERROR_SPAM = 6,
        MESSAGE_RESULT_ERROR_DOUBLE = 7
    }
}
