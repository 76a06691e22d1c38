/*
 * Context menu for villagers that follows the villager's prefab position and blocks its movement
 * while the menu is open. Init adds a ContextMenu movement lock to the villager's
 * VillagerBehaviour, and HideAndDestroy removes it. The unlock is skipped when the entity is
 * already disposed.
 */
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.Scripts
{
	public class VillagerContextMenu : ContextMenuBase
	{
		/// <summary>
		/// Return the World Position of the <see cref="PrefabInstance"/>.
		/// </summary>
		protected override Vector3 GetWorldPosition()
		{
			if ( _entity != null && !_entity.Disposed && (_entity.Renderer as MeshRenderModule).PrefabInstance != null )
			{
				return (_entity.Renderer as MeshRenderModule).PrefabInstance.transform.position;
			}

			// Fallback when the entity is gone or has no prefab instance.
			return Vector3.zero;
		}

		public override void Init()
		{
			base.Init();
			_entity.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Lock(MovementLockType.ContextMenu);
		}

		public override void HideAndDestroy()
		{
			base.HideAndDestroy();


			if ( !_entity.Disposed )
				_entity.GetModule<AgentModule>().GetBehaviour<VillagerBehaviour>().Unlock(MovementLockType.ContextMenu);
		}
	}
}
