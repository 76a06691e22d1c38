/*
 * Drives an agent by running one behaviour job at a time. Advance either updates or finishes the
 * current job, and then either starts the next queued job or, when the queue is empty, asks the
 * behaviours in list order to fill it, stopping at the first one that enqueues something.
 * Context-menu events pause the current job and keep new jobs from starting until the menu closes.
 * Helper methods rotate the agent through its controller and play sounds from its audio source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Input.ContextMenu;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class AgentModule : IGameEntityModule, IContextMenuVisibilityHandler
	{
	    /// <summary>
	    /// Invoked with every value assigned to the current job, including null when a finished job
	    /// is cleared.
	    /// </summary>
	    public Action<IBehaviourJob> CurrentJobChanged;

	    private readonly Queue<IBehaviourJob> _behaviourJobs = new Queue<IBehaviourJob>();
	    /// <summary>
	    /// Every assignment goes through this setter so that CurrentJobChanged fires.
	    /// </summary>
	    private IBehaviourJob _currentJob
	    {
	        get { return _myJob; }
	        set { _myJob = value;
	              if(CurrentJobChanged != null)
	                  CurrentJobChanged(_myJob);
	              }
	    }

	    private List<IAgentBehaviour> _behaviours;
	    private IBehaviourJob _myJob;
        public NavigationNode ActualNavigationNode { get; set; }
        /// <summary>
        /// Raised once for each module constructed and lowered by the finalizer, so it counts
        /// modules that have not yet been collected.
        /// </summary>
        public static int InstanceCount = 0;

		public AgentModule(IEnumerable<IAgentBehaviour> behaviours)
		{
			// Copies the sequence, so later changes to the caller's collection do not change the
			// order in which behaviours are consulted.
			_behaviours = new List<IAgentBehaviour>(behaviours);
            InstanceCount++;
        }

        /// <summary>
        /// Takes the behaviours one by one, in the order they are consulted.
        /// </summary>
        public AgentModule(params IAgentBehaviour[] behaviours)
            : this((IEnumerable<IAgentBehaviour>)behaviours)
        {
        }

        public IEnumerable<IAgentBehaviour> Behaviours
        {
            get { return _behaviours; }
            // The setter also copies, replacing the whole behaviour list.
            set{ _behaviours = new List<IAgentBehaviour>(value); }
        }


		private GameEntity _owner;
		public GameEntity Owner
		{
			get{return _owner;}
			set 
			{ 
				_owner = value;
				// Behaviours that are also entity modules receive the same owner.
				foreach(IGameEntityModule module in _behaviours.OfType<IGameEntityModule>())
				{
					module.Owner = value;
				}
			}
		}

        public IAgentController Controller;
	    public Sound.Scripts.IAudioSource SoundSource;


	    public void RotateAgentToEntity(GameEntity entity)
	    {
            // Spatial Y maps to negative world Z and spatial Z maps to world Y; for example,
            // spatial (2, 5, 1) becomes world (2, 1, -5).
            RotateAgentToPosition(new Vector3(entity.Spatial.X, entity.Spatial.Z, -entity.Spatial.Y));
	    }

        public void RotateAgentToCell(Core.Game.Cell position)
        {
            RotateAgentToPosition(position.ToWorldPos());
        }

        public void RotateAgentToPosition(Vector3 position)
        {
            // Moving the target to the agent's own height keeps the rotation horizontal.
            position.y = Controller.AAC.gameObject.transform.position.y;
            var dir = position - Controller.AAC.gameObject.transform.position;
            Quaternion targetRotation = Quaternion.LookRotation(dir);
            Controller.SetTargetRotation(targetRotation.eulerAngles);
        }
            

	    /// <summary>
	    /// Returns the first behaviour in list order that is assignable to T, or default(T), which
	    /// is null for reference types, when none matches.
	    /// </summary>
	    public T GetBehaviour<T>()
	    {
	        foreach (var behaviour in _behaviours)
	        {
	            if(typeof(T).IsInstanceOfType(behaviour))
	                return (T)behaviour; 
	        }
	        return default(T);
	    }

        public void RemoveBehaviour<T>()
        {
            T behaviour = GetBehaviour<T>();
            if (behaviour != null)
            {
                // Removes only that first match; any further behaviours of the same type stay in
                // the list.
                _behaviours.Remove(behaviour as IAgentBehaviour);
            }
        }

        public void AddBehaviour(IAgentBehaviour behaviour)
        {
            if (behaviour != null)
            {
                _behaviours.Add(behaviour);
            }
        }

	    ~AgentModule()
	    {
	        InstanceCount--;
	    }

        public void InterruptedCurrentJob(IBehaviourJob job)
        {

        }

        /// <summary>
        /// Cancelling only marks the current job as forced done. The new job joins the end of the
        /// queue behind any jobs already waiting and starts when Advance reaches it.
        /// </summary>
        public void AddBehaviourJob(IBehaviourJob job, bool cancelCurrentJob = false)
        {
            if (cancelCurrentJob)
            {
                CancelCurrentJob();
            }
            _behaviourJobs.Enqueue(job);
        }

        public bool CurrentJobIsOfType(Type type)
        {
            return _currentJob == null ? false : type.IsInstanceOfType(_currentJob);
        }

        public void CancelCurrentJob()
        {
            if (_currentJob != null)
            {
                // Nothing is stopped here. Advance calls Stop once the job's IsDone returns true.
                _currentJob.DoneForced = true;
            }
        }

        public void CancelAllJobs()
        {
            CancelCurrentJob();
            // Queued jobs are dropped without ever being started or stopped.
            _behaviourJobs.Clear();
        }

        public void PlaySound(string soundName)
        {
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(soundName, SoundSource);
        }

        public void PlaySounds(string[] soundNames)
        {
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // Length-1 and each name has the same chance.
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(soundNames[UnityEngine.Random.Range(0, soundNames.Length)], SoundSource);
        }
            

		public void Advance (float dtime)
		{
            // Nothing runs until a controller exists and reports itself initialized.
            if (Controller == null || !Controller.Initialized)
            {
                return;
            }

			if(_currentJob != null)
			{
                if (_currentJob.IsDone(Owner, Controller) == false)
                {
                    _currentJob.Update(Owner, Controller, dtime);
                }
                else
                {
                    // When a job finishes, every behaviour's timer is reset before Stop is called.
                    for (int i = 0; i < _behaviours.Count; i++)
                    {
                        _behaviours[i].ResetTime();
                    }
                    _currentJob.Stop(Owner, Controller);
                    _currentJob = null;
                }
            }

            // Also reached in the same call right after a job finishes, so the next queued job can
            // start in that same Advance.
            if (_currentJob == null && !_waitingForInteraction)
            {
                if (_behaviourJobs.Count > 0)
                {
                    _currentJob = _behaviourJobs.Dequeue();
                    // A job that was already started is not started again. A newly started job
                    // gets its first Update on the next Advance.
                    if (!_currentJob.JobStarted)
                    {
                        _currentJob.Start(Owner, Controller);
                    }
                }
                else
                {
                    // Only one behaviour fills the queue per call. For example, with behaviours
                    // [A, B], B is asked only when A enqueues nothing. Jobs queued here start on
                    // the next Advance.
                    for (int i = 0; i < _behaviours.Count; i++)
                    {
                        _behaviours[i].FillQueue(_behaviourJobs, Owner, dtime, Controller);
                        if (_behaviourJobs.Count > 0)
                            break;
                    }
                }
            }




		}

	    /// <summary>
	    /// While true, no new job is started, but Advance still updates or finishes the current
	    /// job.
	    /// </summary>
	    private bool _waitingForInteraction = false;
	   
	    public void WaitForInteraction(bool waiting)
	    {
	        _waitingForInteraction = waiting;
	        if (waiting)
	        {
	            PauseCurrentJob();
	        }
	        else
	        {
	            ResumeCurrentJob();	            
	        }
	    }

	    private void PauseCurrentJob()
	    {
	        // Jobs that do not implement IPausableBehaviourJob are not paused.
	        if (_currentJob != null && _currentJob is IPausableBehaviourJob)
	        {
	            (_currentJob as IPausableBehaviourJob).Pause(Owner,Controller);
	        }
	    }

	    private void ResumeCurrentJob()
	    {
	        if (_currentJob != null && _currentJob is IPausableBehaviourJob)
	        {
	            (_currentJob as IPausableBehaviourJob).Resume(Owner, Controller);
	        }
	    }

        #region IContextMenuVisibilityHandler

        /// <summary>
        /// Holds back new jobs and pauses the current one until OnContextMenuClosed.
        /// </summary>
        public void OnContextMenuPreOpen()
	    {
            WaitForInteraction(true);
        }

        public void OnContextMenuOpened()
	    {
	        
	    }

        public void OnContextMenuClosed()
	    {
            WaitForInteraction(false);
        }

        #endregion IContextMenuVisibilityHandler
    }
}
