/*
 * Attaches pooled prefab instances to named attachment points on an entity and detaches them
 * again. InitAttachmentContollers must run first, because Attach, Detach and GetAttachmentPosition
 * all consult the map it builds from AttachmentId to controller. SetAnimationRepository must run
 * before attaching an asset that carries a SlaveAutoAnimationController. Attach takes an instance
 * from the pool and resolves its target point; on success it publishes an AttachMessage and raises
 * OnAttached. Detaching returns the instance's root to the pool unless told not to, and both a
 * park switch and Dispose detach everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Attachment.Messages;
using GalsaNia.Quatatia.Modules.Attachment.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Attachment
{
    /// <summary>
    /// This plugin covers the attach mechanism for game entities.
    /// </summary>
    internal class AttachmentModule : IDisposable, IGameEntityModule
    {
        public GameEntity Owner { get; set; }

        /// <summary>
        /// Maps an asset id to the first instance attached for it; a later Attach of the same id
        /// keeps the earlier entry. The two-argument Detach removes the entry whether or not it
        /// finds anything to detach.
        /// </summary>
        public Dictionary<string, GameObject> AttachedAssets { get; private set; }

        private IGameObjectPool _gameObjectPool;
		private AnimationRepository _animationRepository;
        private Dictionary<string, AttachmentController> _attachmentControllers;
        private IMessageBus _messageBus;
        /// <summary>
        /// Backing delegate for the OnAttached event; it stays null until a handler is added.
        /// </summary>
        private Action<GameObject> AttachInvoker;
        private MessageSubscriptionToken _parkswitchToken;



        public AttachmentModule(IGameObjectPool gameObjectPool, IMessageBus messageBus)
        {
            AttachedAssets = new Dictionary<string, GameObject>();
            _gameObjectPool = gameObjectPool;
            _messageBus = messageBus;
            // The token is kept so that Dispose can end the subscription.
            _parkswitchToken = messageBus.Subscribe<ParkSwitchingMessage>(OnParkSwitching);
        }

        public event Action<GameObject> OnAttached
        {
            add
            {
                AttachInvoker += value;
            }

            remove
            {
                AttachInvoker -= value;
            }
        }

        public void SetAnimationRepository(AnimationRepository animationRepository)
        {
            _animationRepository = animationRepository;
        }

        public void InitAttachmentContollers(IEnumerable<AttachmentController> controllers)
        {
            // Each call replaces the previous map. Dictionary.Add throws if two controllers share
            // an AttachmentId.
            _attachmentControllers = new Dictionary<string, AttachmentController>();
            foreach (var attachmentController in controllers)
            {
                _attachmentControllers.Add(attachmentController.AttachmentId, attachmentController);
            }
        }

        public void DetachAll()
        {
            // Until the controllers are initialized there is nothing to detach.
            if (_attachmentControllers == null)
            {
                return;
            }

            foreach (var controller in _attachmentControllers.Values)
            {
                foreach (var asset in controller.AttachedAssetIds)
                {
                    Detach(asset);
                }
            }
        }

        public Transform Detach(string assetId, string targetId, bool disable = true)
        {
            // The entry is removed up front, so the asset leaves AttachedAssets even when targetId
            // is unknown or the asset is not on that controller.
            AttachedAssets.Remove(assetId);
            if (_attachmentControllers.ContainsKey(targetId))
            {
                var attachment = _attachmentControllers[targetId];
                if (attachment.IsGameObjectAttached(assetId))
                {
                    var go = attachment.Detach(assetId);
                    // With disable false the caller receives the detached transform and keeps it.
                    // Otherwise the whole root hierarchy goes back to the pool, and its transform
                    // is still returned.
                    if (go != null && disable)
                    {
                        _gameObjectPool.ReturnPrefabInstanceToPool(go.root.gameObject);
                    }

                    return go;
                }
            }
            return null;
        }

        public Transform Detach(string assetId, bool disable = true)
        {
            // Checks controllers in dictionary order and detaches from the first one that reports
            // the asset; it returns null when none does.
            foreach (var controller in _attachmentControllers.Values)
            {
                if(controller.IsGameObjectAttached(assetId))
                {
                    return Detach(assetId, controller.AttachmentId, disable);
                }
            }
            return null;
        }

        public void Attach(string assetId, string targetId = null)
        {
            // If the pool returns no instance, the whole call does nothing.
            var assetInstance = _gameObjectPool.GetPrefabInstance(assetId);

            if (assetInstance != null)
            {
                if (!AttachedAssets.ContainsKey(assetId))
                {
                    AttachedAssets.Add(assetId, assetInstance);
                }

                Transform definedTransformPosition = assetInstance.transform;
                AttachmentTarget target = assetInstance.GetComponentInChildren<AttachmentTarget>();

                if (target != null)
                {
                    // A targetId given by the caller wins; the asset's own AttachmentTarget
                    // supplies one only when the caller gave none.
                    if (string.IsNullOrEmpty(targetId))
                    {
                        targetId = target.TargetId;
                    }

                    // The controller receives the target's transform as the attach point, not the
                    // instance root.
                    definedTransformPosition = target.transform;
                }

                // Nothing is attached, published or raised unless the resolved id names a known
                // controller.
                if (targetId != null && _attachmentControllers.ContainsKey(targetId))
                {
                    var ctl = _attachmentControllers[targetId];

                    var autoAnimCtl = ctl.GetComponentInParent<AutoAnimationController>();
                    var slavectl = assetInstance.GetComponent<SlaveAutoAnimationController>();
                    // Makes the asset's animation controller follow the AutoAnimationController
                    // above the attachment point and syncs it to that controller's current
                    // playback item. This step needs SetAnimationRepository to have run.
                    if (slavectl != null && autoAnimCtl != null)
                    {
                        slavectl.Initialize(assetInstance.GetComponent<SimpleMecanimAnimationPlayer>(),
                        _animationRepository.GetAnimationResourceProvider(assetId), new SimpleAutoAnimationFilter());
                        slavectl.SetMasterController(autoAnimCtl);
                        slavectl.Sync(autoAnimCtl.CurrentPlaybackItem);
                    }

                    // When the asset's target has a TargetParent, that value is passed to the
                    // controller in place of the asset id.
                    if (target != null && target.TargetParent != null)
                    {
                        ctl.Attach(target.TargetParent, definedTransformPosition);
                    }
                    else
                    {
                        ctl.Attach(assetId, definedTransformPosition);
                    }

                    // The message is published before any OnAttached handlers run.
                    _messageBus.Publish<AttachMessage>(new AttachMessage(this, ctl, assetInstance));

                    if (AttachInvoker != null)
                    {
                        AttachInvoker(assetInstance);
                    }
                }
            }
        }

        public Transform GetAttachmentPosition (string targetId)
        {
            if (_attachmentControllers.ContainsKey(targetId))
            {
                var ctl = _attachmentControllers[targetId];

                // Returns the controller's own transform, or null for an unknown id.
                return ctl.transform;
            }

            return null;
        }

        private void OnParkSwitching(ParkSwitchingMessage switching)
        {
            DetachAll();
        }

        public void Dispose()
        {
            // The token is cleared after disposal, so a second Dispose does not dispose it again;
            // DetachAll then returns attached instances to the pool.
            if (_parkswitchToken != null)
            {
                _parkswitchToken.Dispose();
            }

            _parkswitchToken = null;
            DetachAll();
        }
    }
}
