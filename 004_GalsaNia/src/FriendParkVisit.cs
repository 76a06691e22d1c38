/*
 * Runs one visit to a friend's park. Execute shows a loading screen with the friend's name and
 * publishes a switch request. In that request's completion callback it picks tasks on the friend's
 * entities, activates them and hides the loading screen. Each task's DoneChanged event triggers a
 * recount of finished jobs and raises OnJobDone. GoBack starts a coroutine that switches back to
 * the own park and raises OnReturn without waiting for the switch.
 */
using System.Collections;
using System.Linq;
using GalsaNia.Core;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Visit;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;

internal class FriendParkVisit : IFriendsUiSubject
{
	private readonly IMessageBus _messageBus;
	private readonly IInstanceManager _instanceManager;

	/// <summary>
	/// Empty until the switch callback runs, so TotalJobs is 0 and FocusPin does nothing before
	/// then.
	/// </summary>
	private IFriendTask[] _tasks;
	private int _jobsDone;
	private IFriend _friend;

	public event FriendVisitReturn OnJobDone;
	public event FriendVisitReturn OnReturn;

	public FriendParkVisit (IFriend friend, IMessageBus messageBus, IInstanceManager instanceManager)
	{
		_messageBus = messageBus;
		_instanceManager = instanceManager;
		_tasks = new FriendTask[]{ };

		Friend = friend;
	}

	protected virtual void OnOnJobDone (IFriendsUiSubject subject)
	{
		FriendVisitReturn handler = OnJobDone;
		if (handler != null)
			handler (subject);
	}

	protected virtual void OnOnReturn (IFriendsUiSubject subject)
	{
		FriendVisitReturn handler = OnReturn;
		if (handler != null)
			handler (subject);
	}

	public IFriend Friend {
		get { return _friend; }
		private set { _friend = value; }
	}

	public void Execute ()
	{
		_messageBus.Publish (new ShowLoadingScreenMessage (string.Empty, this, InstanceType.Main) {
			UserName = _friend.Name
		});

		SwitchToFriendPark (() => {
			_tasks = SpawnTasks ();
			foreach (IFriendTask task in _tasks) {
				task.Activate ();
			}

			_messageBus.Publish (new HideLoadingScreenMessage (this));
		});
	}

	public void GoBack ()
	{
		ServiceLocator.Instance.GetService<ICoroutineStarter> ().StartCoroutine (SwitchToOwnPark ());
		OnOnReturn (this);
	}

	public void FocusPin ()
	{
		var task = _tasks.FirstOrDefault (each => each.Done == false);
		if (task != null)
			task.Focus();
	}

	private IEnumerator SwitchToOwnPark ()
	{
		_messageBus.Publish (new ShowLoadingScreenMessage (string.Empty, this, InstanceType.Main));

		// The two yields delay the switch request by two coroutine steps after the loading screen
		// is requested.
		yield return null;
		yield return null;

		_messageBus.Publish (new SwitchToOwnParkMessage (this, () => {
			_messageBus.Publish (new HideLoadingScreenMessage (this));
		}, 0));
	}

	private IFriendTask[] SpawnTasks ()
	{
		_jobsDone = 0;

		// Candidate jobs come from every IFriendJobProvider module on every entity of the friend
		// instance.
		IFriendJobProvider[] jobProviders = _instanceManager.Friend.EntityManager.GetEntities ().SelectMany (each => each.GetModules<IFriendJobProvider> ()).ToArray();

		IFriendTask[] potentialTasks = jobProviders.SelectMany (each => each.GetPotentialFriendJobs()).ToArray();

		IFriendTask[] actualTasks = new FriendTask[]{};

		// With at least JobsSum candidates, a random distinct subset is taken. Otherwise
		// candidates are cloned in rotation, so the friend still gets JobsSum tasks unless there
		// are no candidates at all.
		if (potentialTasks.Length >= Friend.JobsSum) {
			actualTasks = potentialTasks.GetRandomDistinctElements (Friend.JobsSum).ToArray ();
		} else {
			actualTasks = GetClones (potentialTasks);
		}

		foreach (IFriendTask task in actualTasks) {
			task.DoneChanged += OnFriendTaskDone;
			task.Entity.AddModule (task);
		}

		return actualTasks;
	}

	private IFriendTask[] GetClones (IFriendTask[] source)
	{
		if (source.Length == 0) {
			return new IFriendTask[]{};
		}

		IFriendTask[] result = new IFriendTask[Friend.JobsSum];

		// Example: JobsSum 5 and two sources A and B give clones of A, B, A, B, A.
		for (int i = 0; i < result.Length; i++) {
			result [i] = source [i % source.Length].Clone ();
		}

		return  result;
	}

	private void OnFriendTaskDone (object sender, System.EventArgs e)
	{
		// Recounts instead of incrementing, so setting Done back to false also lowers the count.
		_jobsDone = _tasks.Count (each => each.Done);
		OnOnJobDone (this);
	}

	private void SwitchToFriendPark (System.Action onSwitched)
	{
		_messageBus.Publish (new SwitchToFriendParkMessage (this, _friend.Id, onSwitched));
	}

	public int TotalJobs {
		get {
			return _tasks.Length;
		}
	}

	public int JobsDone {
		get {
			return _jobsDone;
		}
	}

	/// <summary>
	/// Moves the done count toward jobsDone by flipping the first not-done tasks, or the first done
	/// ones when lowering. Each flip raises DoneChanged, which recounts _jobsDone. Example: 1 done
	/// and a target of 3 give a delta of 2, so two more tasks are marked done.
	/// </summary>
	internal void UpdateJobs (int jobsDone)
	{
		int delta = jobsDone - _jobsDone;

		while (delta > 0) {
			_tasks.FirstOrDefault(each => each.Done == false).Done = true;
			delta--;
		}

		while (delta < 0) {
			_tasks.FirstOrDefault(each => each.Done == true).Done = false;
			delta++;
		}
	}


}
