/*
 * Turns the backend's ignore-list calls into events for the UI. Public methods pass straight
 * through to IgnoreService. Replies come back through handlers attached in InitializeSelf and are
 * raised again as OnGetIgnoresComplete, OnIgnoreUserComplete and OnRemoveIgnoredUserComplete. A
 * reply reporting failure shows a localized error popup on the bus instead of raising the event,
 * and transport errors are only logged, so in neither case do subscribers receive a callback. The
 * service counts as initialized as soon as the handlers are attached, without waiting for any
 * reply.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.WebServices;


namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
  public class IgnoreManager : InitializableService
  {
    private IgnoreService _ignoreService;

    public IgnoreManager(IMessageBus bus, 
                          IgnoreService ignoreService
        )
        : base(bus)
    {
        _ignoreService = ignoreService;
    }

    #region Events
    /// <summary>
    /// Each event uses explicit add/remove over a private delegate, and each raise uses ?., so
    /// raising with no subscriber does nothing.
    /// </summary>
    private EventHandler<IgnoreEventArgs> _onGetIgnoresComplete;
    public event EventHandler<IgnoreEventArgs> OnGetIgnoresComplete
    {
        add { _onGetIgnoresComplete += value; }
        remove { _onGetIgnoresComplete -= value; }
    }

    private EventHandler<IgnoreEventArgs> _onIgnoreUserComplete;
    public event EventHandler<IgnoreEventArgs> OnIgnoreUserComplete
    {
        add { _onIgnoreUserComplete += value; }
        remove { _onIgnoreUserComplete -= value; }
    }

    private EventHandler<IgnoreEventArgs> _onRemoveIgnoredUserComplete;
    public event EventHandler<IgnoreEventArgs> OnRemoveIgnoredUserComplete
    {
        add { _onRemoveIgnoredUserComplete += value; }
        remove { _onRemoveIgnoredUserComplete -= value; }
    }
    #endregion

    #region InitializableService

    protected override void InitializeSelf()
    {
        _ignoreService.getIgnoredUsers.OnComplete += onGetIgnoresResult;
        _ignoreService.getIgnoredUsers.OnError += onGetIgnoresFault;
        _ignoreService.ignoreByName.OnComplete += onCreateIgnoreByUsernameResult;
        _ignoreService.ignoreByName.OnError += onCreateIgnoreByUsernameFault;
        _ignoreService.removeIgnore.OnComplete += onRemoveIgnoreResult;
        _ignoreService.removeIgnore.OnError += onRemoveIgnoreFault;

        // No request is sent here; the ignore list is fetched only when getIgnores is called.
        IsInitializedSelf = true;
    }

    protected override void DeInitializeSelf()
    {
        _ignoreService.getIgnoredUsers.OnComplete -= onGetIgnoresResult;
        _ignoreService.getIgnoredUsers.OnError -= onGetIgnoresFault;
        _ignoreService.ignoreByName.OnComplete -= onCreateIgnoreByUsernameResult;
        _ignoreService.ignoreByName.OnError -= onCreateIgnoreByUsernameFault;
        _ignoreService.removeIgnore.OnComplete -= onRemoveIgnoreResult;
        _ignoreService.removeIgnore.OnError -= onRemoveIgnoreFault;
    }

    #endregion

    #region Get ignores

    /// <summary>
    /// Results arrive through OnGetIgnoresComplete, with offset, total and data copied from the
    /// reply.
    /// </summary>
    public void getIgnores(int count, int offset)
    {
        _ignoreService.GetIgnoredUsers(count, offset);
    }

    private void onGetIgnoresResult(GetIgnoredUsersResult response)
    {
        // The ignore page of the friends window is the subscriber; without it nobody listens.
        _onGetIgnoresComplete?.Invoke(this, new IgnoreEventArgs(response));
    }

    private void onGetIgnoresFault(WebError error)
    {
        Logger.Log("[Friends]Load ignored users failed: " + error.message, LogLevel.ERROR);
    }
    #endregion

    #region Ignore user by username

    public void createIgnoreByUsername(string userName)
    {
        _ignoreService.IgnoreUser(userName);
    }

    /// <summary>
    /// On success the event carries success and the backend reason. On failure the popup shows
    /// general_error, a line break and the reason.
    /// </summary>
    private void onCreateIgnoreByUsernameResult(IgnoreUserByNameResult response)
    {
        if (response.success == true)
        {
            var ignoreResult = new IgnoreEventArgs();
            ignoreResult.success = response.success;
            ignoreResult.reason = response.reason;
            _onIgnoreUserComplete?.Invoke(this, ignoreResult);
        }
        else
        {
            _bus.Publish(new ShowErrorMessage(this, Loca.Get("general_error") + "\r\n" + response.reason));
        }
    }

    private void onCreateIgnoreByUsernameFault(WebError error)
    {
        Logger.Log("[Friends]Ignore user failed: " + error.message, LogLevel.ERROR);
    }
    #endregion

    #region Remove ignore

    public void removeIgnore(string userId)
    {
        _ignoreService.UnIgnoreUser(userId);
    }

    /// <summary>
    /// This reply is a bare bool, so a false one gets only the general_error text, with no reason.
    /// </summary>
    private void onRemoveIgnoreResult(bool response)
    {
        if (response)
        {
            var args = new IgnoreEventArgs();
            args.success = response;
            _onRemoveIgnoredUserComplete?.Invoke(this, args);
        }
        else
        {
            _bus.Publish(new ShowErrorMessage(this, Loca.Get("general_error")));
        }

    }

    private void onRemoveIgnoreFault(WebError error)
    {
        Logger.Log("[Friends]Remove ignored user failed: " + error.message, LogLevel.ERROR);
    }
    #endregion

  }
}
