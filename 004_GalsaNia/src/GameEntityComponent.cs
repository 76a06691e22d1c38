/*
 * Connects a scene object to its GameEntity so that input reaches the entity's modules. Clicks and
 * drops become MoveAndClick and MoveAndDrop interactions when the entity has an
 * EntityInteractionModule, and player trigger events go to every module that handles them.
 * GameEntity must be assigned before any event arrives; dragging over or out does nothing.
 */
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameEntityComponent : MonoBehaviour, IClickableSceneObject, ISceneDropHandler, IPlayerTriggerHandler
{
	public GameEntity GameEntity
	{
		get;
		set;
	}

	public void OnClicked(Vector3 point, Vector3 normal)
	{
		if (GameEntity.HasModule<EntityInteractionModule>())
		{
			GameEntity.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
		}
	}


	public void OnDragOut(PointerEventData _draggedEventData) 
	{ 
	}

	public void OnDragOver(PointerEventData _draggedEventData)
	{
	}

	public bool OnDrop(PointerEventData eventData)
	{
		if (GameEntity.HasModule<EntityInteractionModule>())
		{
			// The interaction's result reports whether the drop was taken; without an interaction
			// module the drop is refused.
			return GameEntity.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndDrop);
		}

		return false;
	}
		
	public void OnPlayerEnterTrigger()
	{
		// Each module implementing IPlayerTriggerHandler is called, in the order GetModules
		// returns them.
		foreach(var module in GameEntity.GetModules<IPlayerTriggerHandler>())
		{
			module.OnPlayerEnterTrigger();
		}
	}

	public void OnPlayerExitTrigger()
	{
		foreach(var module in GameEntity.GetModules<IPlayerTriggerHandler>())
		{
			module.OnPlayerExitTrigger();
		}
	}
}
