/*
 * Plays a named animation on an agent, first turning it towards a direction when one is given. The
 * constructor used decides the start: a zero direction or no direction plays at once, while a
 * non-zero direction or a camera position goes to SetTargetRotation, and OnRotationComplete then
 * starts the animation. Visual states go through SetVisualState and one-shot animations through
 * PlaySpecialAnimation; both report to OnAnimationComplete, which ends the job and can disable the
 * entity. A visual state also ends early once the controller's current state name no longer
 * matches.
 */
using GalsaNia.Animations;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Helpers;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Core.Game.Entities;
using UnityEngine;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
    public class SpecialAnimationJob : IBehaviourJob
    {

	    private bool _doneForced;
	    private string _animationName;
	    private Vector3 _direction;
	    private bool _isVisualState;
	    private bool _directionReached;
	    private bool _animationComplete;
	    private Camera _lookAtCamera;
	    private IAgentController _animator;
	    private bool _removeEntityAfterPlayback;
	    private GameEntity _entity;

	    public SpecialAnimationJob(string specialAnimation, bool isVisualState, Vector3 direction, bool removeEntityAfterPlayback = false)
	    {
		    _animationName = specialAnimation;
		    _isVisualState = isVisualState;
		    _direction = direction;
		    // Vector3.zero means no rotation, so Start plays the animation directly.
		    _directionReached = _direction == Vector3.zero;
		    _animationComplete = false;
		    _removeEntityAfterPlayback = removeEntityAfterPlayback;

		    JobStarted = false;
	    }

	    public SpecialAnimationJob(string specialAnimation, bool isVisualState, Camera lookAtCamera, bool removeEntityAfterPlayback = false)
	    {
		    _animationName = specialAnimation;
		    _isVisualState = isVisualState;
		    _lookAtCamera = lookAtCamera;
		    // The camera's world position is stored as the direction, and it is what
		    // SetTargetRotation and GetJobDirection receive.
		    _direction = _lookAtCamera.transform.position;
		    _directionReached = false;
		    _removeEntityAfterPlayback = removeEntityAfterPlayback;
		    JobStarted = false;
	    }
	    
	    public SpecialAnimationJob(string specialAnimation, bool isVisualState, bool removeEntityAfterPlayback = false)
	    {
		    _animationName = specialAnimation;
		    _isVisualState = isVisualState;
		    _directionReached = true;
		    _removeEntityAfterPlayback = removeEntityAfterPlayback;
		    JobStarted = false;
	    }

	    /// <summary>
	    /// Plays the named visual state (an idle or work loop) where the agent stands and keeps the
	    /// entity afterwards.
	    /// </summary>
	    public SpecialAnimationJob(string visualState)
		    : this(visualState, true, false)
	    {
	    }

	    public bool JobStarted { get; set; }

	    public bool DoneForced
	    {
		    get { return _doneForced; }
		    set
		    {
			    _doneForced = value;
		    }
	    }

	    public virtual void Start(GameEntity entity, IAgentController animator)
	    {
		    _animator = animator;
		    _entity = entity;

		    // _animator and _entity must be stored first, because both callbacks use them.
		    if (_directionReached)
		    {
			    //Play special Animation when direction is reached
			    if (_isVisualState)
			    {
				    _animator.SetVisualState(_animationName, OnAnimationComplete);
			    }
			    else
			    {
				    _animator.PlaySpecialAnimation(_animationName, OnAnimationComplete, false);
			    }
		    }
		    else
		    {
			    //Rotate towards direction
			    _animator.SetTargetRotation(_direction, OnRotationComplete);
		    }
		    
		    JobStarted = true;
	    }

		public virtual void Stop(GameEntity entity, IAgentController animator)
		{

		}

		public virtual bool IsDone(GameEntity entity, IAgentController animator)
		{
			// The job ends when the completion callback has fired or when DoneForced is set,
			// either by Update or from outside.
			return _animationComplete || DoneForced;
		}

		public virtual void Update(GameEntity entity, IAgentController animator, float dtime)
		{

			//Force end of job, when state is changed e.g. when player interacts with NPC directly in the middle ot the animation
			if (JobStarted && _directionReached && _isVisualState && _animator.AAC.CurrentStateName != _animationName)
			{
				DoneForced = true;
			}
		}

		public Vector3 GetJobDirection()
		{
			return _direction;
		}

		private void OnAnimationComplete(AnimationResult result)
		{
			_animationComplete = true;

			// The entity is removed by disabling its IDeactivable module; an entity without that
			// module is left as it is.
			if (_removeEntityAfterPlayback && _entity.HasModule<IDeactivable>())
			{
				_entity.GetModule<IDeactivable>().Enabled = false;
			}
		}

		private void OnRotationComplete()
		{
			//Play Animation when Target rotation is reached
			_directionReached = true;
			// Same branch as in Start, reached only once the rotation has finished.
			if (_isVisualState)
			{
				_animator.SetVisualState(_animationName, OnAnimationComplete);
			}
			else
			{
				_animator.PlaySpecialAnimation(_animationName, OnAnimationComplete, false);
			}
		}
    }
}
