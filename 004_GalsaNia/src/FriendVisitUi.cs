/*
 * Switches the visit screen between friend-park and own-park UI sets. A non-null Subject activates
 * every FriendParkUi object and deactivates every OwnParkUi object, and null does the reverse.
 * Park-switch messages either set Subject to the visiting friend from the friends manager or clear
 * it. Leave sends the subject back and clears it.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Tips.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using System;
using UnityEngine;

class FriendVisitUi : ViewModelBehavior
{
    public GameObject[] FriendParkUi;
    public GameObject[] OwnParkUi;

    public FriendLevelBar FriendLevelBar;

    IFriendsUiSubject _subject;
    ILocalization _loca;
    IFriendsManager _friends;

    int _jobsDone = -1;

    protected override void registerServices()
    {
        base.registerServices();
        _friends = _serviceLocator.GetService<IFriendsManager>();
    }

    protected override void Init()
    {
        base.Init();
        AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));
        // Starts in own-park mode until a park switch says otherwise.
        Subject = null;
    }

    public IFriendsUiSubject Subject
    {
        get { return _subject; }
        set
        {
            foreach(GameObject obj in FriendParkUi)
                obj.SetActive(value != null);
            
            foreach(GameObject obj in OwnParkUi)
                obj.SetActive(value == null);

            _subject = value;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Leave()
    {
        // Leave is only valid while visiting; it throws if there is no subject.
        if(Subject == null)
            throw new InvalidOperationException();
        Subject.GoBack();
        Subject = null;
    }

    public void FocusPin()
    {
        // Assumes a subject is set.
        Subject.FocusPin();
    }

    void OnParkSwitched(ParkSwitchedMessage obj)
    {
        if (!obj.IsOwn)
        {
            Subject = _friends.Visits.GetVisitingFriend();
        }
        else
        {
            Subject = null;
        }
    }
}
