/*
 * Friend-visit UI subject: it raises return and job-done events, reports job totals, and can go
 * back or focus its pin.
 */
using GalsaNia.Quatatia.Modules.Friends;

public delegate void FriendJobDone(IFriendsUiSubject subject);
public delegate void FriendVisitReturn(IFriendsUiSubject subject);

public interface IFriendsUiSubject
{
    event FriendVisitReturn OnReturn;
    event FriendVisitReturn OnJobDone;

    IFriend Friend { get; }

    int TotalJobs { get; }
    int JobsDone { get; }

    void GoBack();
    void FocusPin();
}
