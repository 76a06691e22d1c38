/*
 * Attaches pooled prefab instances to AttachmentControllers found under this GameObject. OnEnable
 * resolves the pool and rebuilds the controller map from the children each time the component is
 * enabled. Unlike the entity module, it keeps no record of attached assets and publishes nothing.
 * An instance that finds no controller is returned to the pool at once. Dispose is an ordinary
 * method here, so it detaches everything only when something calls it.
 */
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Attachment.Scripts
{
    public class CutsceneAttachmentComponent : MonoBehaviour{
		private IGameObjectPool _gameObjectPool;
		private AnimationRepository _animationRepository;
		private Dictionary<string, AttachmentController> _attachmentControllers;

		private void OnEnable(){
			_gameObjectPool = ServiceLocator.Instance.GetService<IGameObjectPool>();
			// GetComponentsInChildren also returns a controller on this GameObject itself, and
			// duplicate AttachmentIds make the map build throw.
			InitAttachmentContollers( gameObject.GetComponentsInChildren<AttachmentController>());
		}

		/// <summary>
		/// This must be set before Attach whenever an asset has a SlaveAutoAnimationController and
		/// its target controller has an AutoAnimationController parent.
		/// </summary>
		public void SetAnimationRepository(AnimationRepository animationRepository)
		{
			_animationRepository = animationRepository;
		}

		public void InitAttachmentContollers(IEnumerable<AttachmentController> controllers)
		{
			_attachmentControllers = new Dictionary<string, AttachmentController>();
			foreach (var attachmentController in controllers)
			{
				_attachmentControllers.Add(attachmentController.AttachmentId, attachmentController);
			}
		}

		public Transform Detach(string assetId, string targetId, bool disable = true)
		{
			if (_attachmentControllers.ContainsKey(targetId))
			{
				var attachment = _attachmentControllers[targetId];
				if (attachment.IsGameObjectAttached(assetId))
				{
					var go = attachment.Detach(assetId);

					// With disable false the detached transform is handed to the caller. Otherwise
					// its root GameObject returns to the pool, and the transform is still
					// returned.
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
			// Detaches from the first controller, in dictionary order, that reports the asset; it
			// returns null if none does.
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
			var assetInstance = _gameObjectPool.GetPrefabInstance(assetId);

			if (assetInstance != null)
			{
				Transform definedTransformPosition = assetInstance.transform;
				AttachmentTarget target = assetInstance.GetComponentInChildren<AttachmentTarget>();

				if (target != null)
				{
					// A targetId given by the caller takes precedence over the one on the asset's
					// AttachmentTarget.
					if (string.IsNullOrEmpty(targetId))
					{
						targetId = target.TargetId;
					}

					definedTransformPosition = target.transform;
				}

				// A null targetId with no AttachmentTarget in the asset cannot be looked up, so the
				// instance goes back to the pool.
				if (!string.IsNullOrEmpty(targetId) && _attachmentControllers.ContainsKey(targetId))
				{
					var ctl = _attachmentControllers[targetId];

					var autoAnimCtl = ctl.GetComponentInParent<AutoAnimationController>();
					var slavectl = assetInstance.GetComponent<SlaveAutoAnimationController>();
					if (slavectl != null && autoAnimCtl != null)
					{
						slavectl.Initialize(assetInstance.GetComponent<SimpleMecanimAnimationPlayer>(),	_animationRepository.GetAnimationResourceProvider(assetId), new SimpleAutoAnimationFilter());
						slavectl.SetMasterController(autoAnimCtl);
						slavectl.Sync(autoAnimCtl.CurrentPlaybackItem);
					}

					// When the asset's target has a TargetParent, that value is passed to the
					// controller instead of the asset id.
					if (target != null && target.TargetParent != null)
					{
						ctl.Attach(target.TargetParent, definedTransformPosition);
					}
					else
					{
						ctl.Attach(assetId, definedTransformPosition);
					}
				}
				else
				{
					_gameObjectPool.ReturnPrefabInstanceToPool(assetInstance);
				}
			}
		}

		public Transform GetAttachmentPosition (string targetId)
		{
			if (_attachmentControllers.ContainsKey(targetId))
			{
				var ctl = _attachmentControllers[targetId];

				return ctl.transform;
			}

			return null;
		}

		public void Dispose()
		{
			foreach (var controller in _attachmentControllers.Values)
			{
				foreach (var asset in controller.AttachedAssetIds)
				{
					Detach(asset);
				}
			}
		}
	}
}
