/*
 * Holds the player entity's attackability, visibility and its role as the current player.
 * Attackability is kept as one counter per MayNotBeAttackedReason, which callers raise and lower
 * in pairs. The player is attackable only when every counter is zero and no dialogue is running.
 * Assigning a non-null Owner makes this module the static Instance and moves dialogue speaker
 * registration to its entity. Visibility changes arrive as a TogglePlayerVisibilityMessage, and
 * the subscription token is kept for Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Dude;

namespace GalsaNia.Quatatia.Modules.Player {
	public class PlayerModule : IDisposable, IGameEntityModule, IUniqueEntity {
		private IMessageBus _bus;
		private GameEntity _owner;
		private IPlayer _playerData;
		private List<MessageSubscriptionToken> _tokens;
		/// <summary>
		/// Holds one counter per enum value, each created as zero, so indexing by any reason always
		/// finds a key.
		/// </summary>
		private Dictionary<MayNotBeAttackedReason, int> _mayBeAttacked;

		/// <summary>
		/// Set only by SetInstance. TownPortalModule and OpenTownPortalAction reach the player's
		/// entity through it.
		/// </summary>
		public static PlayerModule Instance;

		private IEnergyManager _energyManager;
		private IDialogueManager _dialogueManager;
		private AnimationModule _animationModule;
		/// <summary>
		/// Names the animation whose start should reveal the player; null means no reveal is
		/// pending.
		/// </summary>
		private string _animationToWaitFor;

		public PlayerModule(AnimationModule animationModule, IPlayer playerData, IEnergyManager energyManager,
			IDialogueManager dialogueManager) {
			_bus = ServiceLocator.Instance.GetService<IMessageBus>();
			_playerData = playerData;
			_energyManager = energyManager;
			_dialogueManager = dialogueManager;
			_animationModule = animationModule;
			_mayBeAttacked = new Dictionary<MayNotBeAttackedReason, int>();
			foreach (MayNotBeAttackedReason reason in Enum.GetValues(typeof(MayNotBeAttackedReason))) {
				_mayBeAttacked.Add(reason, 0);
			}
			AddSubscribtionForCleanup(_bus.Subscribe<TogglePlayerVisibilityMessage>(OnTogglePlayerVisibility));
		}

		public GameEntity Owner {
			get { return _owner; }
			set {
				_owner = value;
				if (_owner != null) {
					SetInstance();
				}
			}
		}

		public IPlayer PlayerData
		{
			get { return _playerData; }
		}

		public bool MayBeAttacked {
			get { return !_dialogueManager.InDialogue && _mayBeAttacked.Sum(x => x.Value) == 0; }
		}

		/// <summary>
		/// A false value adds a block for the reason, and a true value removes one, clamped at zero
		/// with a warning. Example: two false calls leave 2, so after one true call the player is
		/// still not attackable until a second true call brings the counter to 0.
		/// </summary>
		public void SetMayBeAttacked(bool value, MayNotBeAttackedReason reason) {
			if (value) {
				_mayBeAttacked[reason]--;
				if (_mayBeAttacked[reason] < 0) {
					_mayBeAttacked[reason] = 0;
					Debug.LogWarning($"MayNotBeAttackedReason: Negative value for {reason}!");
				}
			} else {
				_mayBeAttacked[reason]++;
			}
		}

		/// <summary>
		/// Rebuilds every counter at zero, so blocks taken before the map switch do not carry over.
		/// </summary>
		public void OnSwitchedMap() {
			_mayBeAttacked = new Dictionary<MayNotBeAttackedReason, int>();
			foreach (MayNotBeAttackedReason reason in Enum.GetValues(typeof(MayNotBeAttackedReason))) {
				_mayBeAttacked.Add(reason, 0);
			}
		}

		private void OnTogglePlayerVisibility(TogglePlayerVisibilityMessage msg) {
			if (!String.IsNullOrEmpty(msg.StartAnimation)) {
				var controller = Owner.GetModule<AgentModule>().Controller.AAC;
				if (msg.PlayerVisible) {
					_animationToWaitFor = msg.StartAnimation;
					// The handler is kept registered once and removes itself when the awaited
					// animation starts.
					controller.AnimationStarted -= AnimationStarted;
					controller.AnimationStarted += AnimationStarted;
					Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation(msg.StartAnimation, null, false);
				} else {
					// Clearing the pending name also cancels an earlier show that is still
					// waiting. That handler then unregisters itself on the next animation start
					// without revealing the player.
					_animationToWaitFor = null;
					SetPlayerVisibility(msg.PlayerVisible);
				}
			} else {
				_animationToWaitFor = null;
				SetPlayerVisibility(msg.PlayerVisible);
			}
		}

		private void SetPlayerVisibility(bool value) {
			// Passing true includes inactive children, which hidden renderers are, so they can
			// still be found to show them again.
			SkinnedMeshRenderer[] renderers = (Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			foreach (SkinnedMeshRenderer renderer in renderers) {
				renderer.gameObject.SetActive(value);
			}
		}

		private void AnimationStarted(object sender, AutoAnimationEventArgs e) {
			// Any other animation that starts in the meantime is ignored, and the handler stays
			// registered.
			if (_animationToWaitFor != null && e.Item.Config.Name != _animationToWaitFor) {
				return;
			}
			Owner.GetModule<AgentModule>().Controller.AAC.AnimationStarted -= AnimationStarted;
			if (_animationToWaitFor == null) {
				return;
			}
			_animationToWaitFor = null;
			SetPlayerVisibility(true);
		}

		protected void AddSubscribtionForCleanup(MessageSubscriptionToken token) {
			if (_tokens == null) {
				_tokens = new List<MessageSubscriptionToken>();
			}

			_tokens.Add(token);
		}

		public void SetInstance() {
			// deregister dialogue speaker from old player, if any
			if (Instance != null && Instance.Owner != null) {
				foreach (IDialogueSpeaker speaker in Instance.Owner.GetModules<IDialogueSpeaker>()) {
					_dialogueManager.DeregisterDialogueSpeaker(speaker);
				}
			}

			Instance = this;

			// Registers only the speakers already attached to Owner at this moment.
			foreach (IDialogueSpeaker speaker in Owner.GetModules<IDialogueSpeaker>()) {
				_dialogueManager.RegisterDialogueSpeaker(speaker);
			}
		}

		public void AllUniquesUpdated() { }

		public void Dispose() {
			foreach (MessageSubscriptionToken token in _tokens) {
				token.Dispose();
			}
			_tokens.Clear();
		}
	}
}
