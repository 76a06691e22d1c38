/*
 * Wraps the backend's "ignore" endpoint. Each method queues one message built by its call object
 * and returns at once. Replies reach the call objects' OnComplete and OnError listeners, which
 * IgnoreManager attaches.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Friends
{
  public class IgnoreService : BaseService
  {
    public readonly UpJsonCall<GetIgnoredUsersResult> getIgnoredUsers;
    public readonly UpJsonCall<IgnoreUserByNameResult> ignoreByName;
    public readonly UpJsonCall<bool> removeIgnore;

    public IgnoreService(IRemoteServices remoting)
        : base(remoting, "ignore")
    {
      // The public method names differ from the remote ones: GetIgnoredUsers sends getIgnores,
      // IgnoreUser sends createIgnoreByUsername, and UnIgnoreUser sends removeIgnore.
      getIgnoredUsers = new UpJsonCall<GetIgnoredUsersResult>(this, "getIgnores");
      ignoreByName = new UpJsonCall<IgnoreUserByNameResult>(this, "createIgnoreByUsername");
      removeIgnore = new UpJsonCall<bool>(this, "removeIgnore");
    }

    public void IgnoreUser(string userName)
    {
        WebMessage msg = RemoteServices.CreateMessage();
        ignoreByName.PrepareMessage(msg, userName);

        RemoteServices.QueueMessage(ignoreByName, msg);
    }

    public void UnIgnoreUser(string userId)
    {
        WebMessage msg = RemoteServices.CreateMessage();
        removeIgnore.PrepareMessage(msg, userId);
        
        RemoteServices.QueueMessage(removeIgnore, msg);
    }

    public void GetIgnoredUsers(int count, int offset)
    {
        WebMessage msg = RemoteServices.CreateMessage();
        getIgnoredUsers.PrepareMessage(msg, count, offset);
        
        RemoteServices.QueueMessage(getIgnoredUsers, msg);
    }
  }
}
