/*
 * Passes Unity trigger enter and exit events to the nearest IPlayerTriggerHandler in the parent
 * chain and remembers whether a collider is inside. A RevalidateEntityCollisionMessage re-sends
 * the enter callback while inside.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Collision
{
	public class EntityPlayerCollisionTrigger : ViewModelBehavior
	{
		bool _inTrigger;
		IPlayerTriggerHandler _entityComponent;
		private IPlayerTriggerHandler EntityComponent
		{
			get
			{
				// The handler is looked up on first use and cached; ClearEntity drops the cache so
				// the next access searches the parents again.
				if (_entityComponent == null)
				{
					_entityComponent = transform.GetComponentInParent<IPlayerTriggerHandler>();
				}
				return _entityComponent;
			}
		}

		protected override void Init()
		{
			base.Init();
			AddSubscribtionForCleanup(_bus.Subscribe<RevalidateEntityCollisionMessage>(OnRevalidate));
		}

		void OnRevalidate(RevalidateEntityCollisionMessage obj)
		{
			if (_inTrigger && EntityComponent != null)
			{
				EntityComponent.OnPlayerEnterTrigger();
			}
		}

		public void ClearEntity()
		{
			_entityComponent = null;
		}

		public override void OnAwake()
		{
			gameObject.layer = LayerMask.NameToLayer("PlayerCollision");
		}

		public void OnTriggerExit(Collider other)
		{
			if (EntityComponent == null)
			{
				return;
			}
			_inTrigger = false;
			EntityComponent.OnPlayerExitTrigger();
		}

		public void OnTriggerEnter(Collider other)
		{
			if (EntityComponent == null)
			{
				return;
			}
			_inTrigger = true;
			EntityComponent.OnPlayerEnterTrigger();
		}

	}
}
