/*
 * A friend message: a sender MongoId, a creation EpochTime and the text, all read-only.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public interface IFriendMessage
    {
        MongoId Sender { get; }
        EpochTime Created { get; }
        string Message { get; }
    }
}
