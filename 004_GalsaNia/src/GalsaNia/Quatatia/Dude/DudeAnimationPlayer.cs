/*
 * Plays queued animation items one at a time by putting each item's clip into one of two
 * placeholder states of a private override controller: "SpecialA" on the base layer or "SpecialB"
 * on layer 1. Awake must run first, because it builds the queue and the override controller.
 * Update reports the playing state's normalized time to the current item. It completes the item
 * when that time reaches 1 or the animator has left both placeholder states, and then starts the
 * next waiting item. Each clip swap is wrapped in a save and restore of every layer's state and
 * every parameter.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Utils;
using UnityEngine;

namespace GalsaNia.Quatatia.Dude
{
	using GalsaNia.Animations;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Catches the engine sided animation calls and manages the queue and blends.
	/// </summary>
	public class DudeAnimationPlayer : MonoBehaviour, IAnimationPlayer
	{
		private const int BASE_LAYER = 0;

		private Animator _animator;
		private RuntimeAnimatorController _controller;
		private Queue<AutoAnimationPlaybackItem> _queue;
		private AutoAnimationPlaybackItem _currentAnimation;
		private bool _resetting;

		private AnimatorOverrideController _overrideController;
		private List<AnimatorStateInfo> _savedStates;
		private List<AnimParamRestorer> _savedParams;

		/// <summary>
		/// Full-path hashes of the two placeholder states; Update treats any other state as the
		/// animator having left the current item.
		/// </summary>
		private int specialAHash = Animator.StringToHash("Base Layer.SpecialA");
		private int specialBHash = Animator.StringToHash("UpperBody.SpecialB");

		public AutoAnimationPlaybackItem CurrentAnimation
		{
			get { return _currentAnimation; }
		}

		public AutoAnimationPlaybackItem PendingAnimation
		{
			get { return _queue.Count > 0 ? _queue.Peek() : null; }
		}

		public bool InputRequired
		{
			get { return _queue.Count == 0; }
		}

		public RuntimeAnimatorController Controller
		{
			get { return _controller; }
			set { _controller = value; }
		}

		/// <summary>
		/// Requests the next animation playback to be enqueued.
		/// </summary>
		/// <param name="anim"></param>
		public void Enqueue(AutoAnimationPlaybackItem anim)
		{
			_queue.Enqueue(anim);
		}

		/// <summary>
		/// Removes all pending animations from the queue.
		/// </summary>
		public void ClearPendingAnimations()
		{
			// This may be called before Awake, so Awake is run here to create the queue.
			if (_queue == null) Awake();
			_queue.Clear();
		}

		/// <summary>
		/// Returns the Animator of the dude.
		/// </summary>
		public Animator Animator
		{
			get { return _animator; }
		}

		/// <summary>
		/// Sets up the queue and the override controller for the engine sided Unity3D state machine.
		/// </summary>
		public void Awake()
		{
			_animator = GetComponentInChildren<Animator>();
			_controller = _animator.runtimeAnimatorController;
			_queue = new Queue<AutoAnimationPlaybackItem>();

			// The animator's controller must be an AnimatorOverrideController; otherwise the cast
			// gives null and the next line throws.
			var controller = _controller as AnimatorOverrideController;
			var baseController = controller.runtimeAnimatorController;
			_overrideController = new AnimatorOverrideController();
			_overrideController.runtimeAnimatorController = baseController;
			// The clips are copied into a new controller, so later placeholder assignments change
			// this instance and not the controller the animator started with.
			_overrideController.clips = controller.clips;
			_animator.runtimeAnimatorController = _overrideController;

			_savedStates = new List<AnimatorStateInfo>();
			_savedParams = new List<AnimParamRestorer>();
		}

		/// <summary>
		/// Queue update loop for animations.
		/// </summary>
		public void Update()
		{
			//update animation based on state machine's feedback
			if (_currentAnimation != null)
			{
				AnimatorStateInfo animState = _animator.GetCurrentAnimatorStateInfo(GetCurrentAnimationLayer());
				_currentAnimation.Update(animState.normalizedTime);

				//if the animator finished in the meanwhile, or lost track (messed up playstate), finish it forcefully here
				if (_resetting || animState.normalizedTime >= 1 || (animState.fullPathHash != specialAHash && animState.fullPathHash != specialBHash))
				{
					_resetting = false;
					CompleteCurrentAnimation();
				}
			}

			//pick up the queue
			if (_currentAnimation == null && _queue.Count > 0 && _queue.Peek().State == AutoAnimationPlaybackState.Waiting)
			{
				StartNextAnimation();
			}
		}

		public void ClearOverrideController()
		{
			//save
			SaveAnimatorInfos();

			// Both placeholder clips are removed between a state save and a restore, so the
			// animator keeps its layer states and parameters.
			_overrideController["SpecialA"] = null;
			_overrideController["SpecialB"] = null;
			_animator.Update(0);

			//restore
			RestoreAnimatorInfos();
			_animator.Update(0);

			_animator.ForceStateNormalizedTime(1);
		}

		private void StartNextAnimation()
		{
			_currentAnimation = _queue.Dequeue();

			Logger.Log("Starting animation " + _currentAnimation.Config.Name);

			// An item without a clip is aborted and dropped, so a later Update can start the next
			// one.
			if (_currentAnimation.Clip == null)
			{
				UnityEngine.Debug.LogError(_currentAnimation.Config.Name + " is missing the clip!");
				_currentAnimation.Abort();
				_currentAnimation = null;
				return;
			}

			//save
			SaveAnimatorInfos();

			if (_currentAnimation.Config.Properties.GetProperty<string>("layer", null) != null)
			{
				_overrideController[GetCurrentAnimationLayerName()] = _currentAnimation.Clip;
			}
			else
			{
				_overrideController[GetCurrentAnimationLayerName()] = _currentAnimation.Clip;
			}
			_currentAnimation.Clip.wrapMode = WrapMode.Once;
			// This zero-time update applies the new clip before the saved states are restored; the
			// placeholder is then played from time 0 on its layer.
			_animator.Update(0);

			//restore
			RestoreAnimatorInfos();
			_animator.Play(GetCurrentAnimationLayerName(), GetCurrentAnimationLayer(), 0);

			//start animation
			_currentAnimation.Start();
			_animator.Update(0);
		}

		private void SaveAnimatorInfos()
		{
			// Snapshots are appended here and cleared only by RestoreAnimatorInfos, so every save
			// must be followed by one restore or the lists fall out of step.
			for (int i = 0; i < _animator.layerCount; ++i)
			{
				_savedStates.Add(_animator.GetCurrentAnimatorStateInfo(i));
			}

			for (int i = 0; i < _animator.parameterCount; ++i)
			{
				var p = _animator.parameters[i];
				_savedParams.Add(new AnimParamRestorer(_animator, p.name, p.type));
			}
		}

		private void RestoreAnimatorInfos()
		{
			for (int i = 0; i < _animator.layerCount; ++i)
			{
				_animator.Play(_savedStates[i].shortNameHash, i, _savedStates[i].normalizedTime);
			}

			for (int i = 0; i < _savedParams.Count; ++i)
			{
				_savedParams[i].Restore(_animator);
			}

			_savedStates.Clear();
			_savedParams.Clear();
		}

		/// <summary>
		/// A layer property of "upperBody" maps to layer 1; "fullBody", a missing property or any
		/// other value maps to the base layer. GetCurrentAnimationLayerName maps the same values to
		/// "SpecialB" and "SpecialA".
		/// </summary>
		private int GetCurrentAnimationLayer()
		{
			if (_currentAnimation != null)
			{
				var layer = _currentAnimation.Config.Properties.GetProperty<string>("layer", null);
				if (layer != null)
				{
					if (layer == "upperBody")
						return 1;
					else if (layer == "fullBody")
						return BASE_LAYER;
				}
			}
			return BASE_LAYER;
		}

		private string GetCurrentAnimationLayerName()
		{
			if (_currentAnimation != null)
			{
				var layer = _currentAnimation.Config.Properties.GetProperty<string>("layer", null);
				if (layer != null)
				{
					if (layer == "upperBody")
						return "SpecialB";
					else if (layer == "fullBody")
						return "SpecialA";
				}
			}
			return "SpecialA";
		}

		public void CompleteCurrentAnimation()
		{
			if (_currentAnimation != null)
			{
				_currentAnimation.Complete();
				_currentAnimation = null;
			}
		}

		/// <summary>
		/// Jumps, or cross-fades over fadeTime, to the end of the current base-layer state; for a
		/// base-layer item, the next Update then reads a time of 1 and completes it.
		/// </summary>
		public void AbortCurrentAnimation(float fadeTime = 0)
		{
			if (_animator == null)
			{
				return;
			}

			var info = _animator.GetCurrentAnimatorStateInfo(BASE_LAYER);
			if (fadeTime > 0)
			{
				_animator.CrossFade(info.shortNameHash, fadeTime, BASE_LAYER, 1);
			}
			else
			{
				_animator.Play(info.shortNameHash, BASE_LAYER, 1);
			}
			_animator.Update(0);
			_animator.Update(0);
		}

		public void SyncronizeNormalizedTime(int currentMasterFrame)
		{
			var info = _animator.GetCurrentAnimatorStateInfo(GetCurrentAnimationLayer());
			var infoClips = _animator.GetCurrentAnimatorClipInfo(GetCurrentAnimationLayer());
			// Example: a 2 s clip at 30 fps has 60 frames, so master frame 15 gives a normalized
			// time of 1 / (60 / 15) = 0.25. Frame 0 divides by infinity and gives 0. At least one
			// clip must be playing on the layer.
			float totalFramesInAnimator = 1f * (infoClips[0].clip.length * infoClips[0].clip.frameRate);
			float normalizedTimePerFrame = 1f / (totalFramesInAnimator / currentMasterFrame);
			_animator.Play(info.fullPathHash, GetCurrentAnimationLayer(), normalizedTimePerFrame);
			MagicAnimatorUpdate();
		}

		private void MagicAnimatorUpdate()
		{
			_animator.Update(0);
			_animator.Update(0);
		}
	}
}
