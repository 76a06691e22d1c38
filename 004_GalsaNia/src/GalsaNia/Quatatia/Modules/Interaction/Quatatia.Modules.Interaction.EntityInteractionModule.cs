/*
 * Entity module that routes player interactions with its owner. Interact dispatches by type:
 * collisions and clicks go straight to HandleClick. Move-and-click and drops first send the player
 * over through MoveAndDoSomething and act when the move finishes. HandleClick lets the first
 * clicked-module that accepts handle the click, opens a context menu, asks for a tool animation on
 * hittable entities and, for real clicks, publishes GameEntityClickedMessage. DisableInteraction
 * makes Interact, MoveAndDoSomething and ShowContextMenu do nothing and return false.
 */
using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Scripts.UI;
using System.Linq;
using UnityEngine;


namespace GalsaNia.Quatatia.Modules.Interaction
{
	public class EntityInteractionModule : IGameEntityModule
	{
		private IMessageBus _messageBus;
		private IInstanceManager _instanceManager;

		public EntityInteractionModule(GameEntity owner, IMessageBus messageBus, IInstanceManager instanceManager)
		{
			Owner = owner;
			_messageBus = messageBus;
			_instanceManager = instanceManager;
		}
		
		#region IGameEntityModule implementation
		
		public GameEntity Owner 
		{
			get;
			set;
		}

		public InteractionPoint[] InteractionPoints 
		{
			get;
			set;
		}
		public bool DisableInteraction 
		{
			get;
			set;
		}

		public bool Interact(InteractionType interactionType)
		{
			if (!DisableInteraction)
			{ 
				switch (interactionType)
				{
				case InteractionType.Collide:
					return HandleClick (false);
				case InteractionType.Click:
					return HandleClick ();
				case InteractionType.MoveAndClick:
					return HandleMoveAndClick ();
				case InteractionType.MoveAndDrop:
					// The drop uses whatever the drag-drop manager holds at this moment. If that
					// is null, HandleDrop returns false.
					return HandleDrop (DragDropManager.ItemBeingDragged);
				}
			}
			// Disabled interaction or an unlisted type returns false.
			return false;
		}
		
		public bool MoveAndDoSomething (Action toDo, Action onCancel = null)
		{
			if (!DisableInteraction)
			{
				Vector3 entityPosition = Vector3.zero;
				// Simple spatial entities and agents take their position from the rendered prefab;
				// grid entities use the centre of their occupied cells, as the prefab is placed.
				if (Owner.Spatial is SimpleSpatialModule || Owner.HasModule<AgentModule>())
				{
					entityPosition = (Owner.Renderer as MeshRenderModule).PrefabInstance.transform.position;
				}
				else
				{
					float x, y;
					Owner.Spatial.OccupiedCells.CalcBarycenter(out x, out y);
					// Grid Y maps to negative world Z and the height is half the spatial Z; a cell's
					// centre is half a unit in from its corner.
					entityPosition = new Vector3(x + 0.5f, Owner.Spatial.Z / 2f, -y - 0.5f);
				}
				// NearestCell is read right after Publish, so a handler must set it during the
				// publish. A null result means no move is requested.
				var nearestCellMessage = new GetNearestCellToDudeMessage (this, Owner);
				_messageBus.Publish (nearestCellMessage);
				if (nearestCellMessage.NearestCell != null)
				{
					if (Owner.HasModule<AgentModule>())
					{
						var agentModule = Owner.GetModule<AgentModule>();
						agentModule.WaitForInteraction (true);
						Action moveFinished = () => {
							toDo ();
							agentModule.WaitForInteraction (false);
						};
						Action movementAborted = () => {
							agentModule.WaitForInteraction (false);
							if (onCancel != null)
							{
								onCancel();
							}
						};
						var moveMessage = new MoveAndDoSomethingMessage (nearestCellMessage.NearestCell, agentModule.ActualNavigationNode, moveFinished, movementAborted, entityPosition, this);
						_messageBus.Publish (moveMessage);
					}
					else
					{
						var moveMessage = new MoveAndDoSomethingMessage (nearestCellMessage.NearestCell, toDo, onCancel, entityPosition, this);
						_messageBus.Publish (moveMessage);
					}
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Interactions
		
		private bool HandleClick (bool isRealClick = true)
		{
			if (Owner == null)
			{
				return false;
			}
			// EntityClicked is called on each module in order until one returns true, and later
			// modules are not called. The argument says whether the current instance is the
			// player's own.
			var clickModule = Owner.GetModules<IEntityClickedModule >().ToList ().FirstOrDefault (e => e.EntityClicked (_instanceManager.Current.IsOwn));
			
			bool contextMenuShown = false;
			if (Owner != null)
			{
				contextMenuShown = ShowContextMenu ();

				var hittableEntity = clickModule as IHittableEntity;
				// A tool animation is requested only for a hittable accepting module that does not
				// block hits and needs a tool. The flag passed is true when the entity does not
				// handle the hit itself.
				if (hittableEntity != null && !hittableEntity.BlockHits() && hittableEntity.NeedsTool)
				{
					_messageBus.Publish (new PlayToolAnimationMessage (this, !hittableEntity.HandlesHit (), hittableEntity.UseTool));
				}
			}

			// Collisions run the same handling but do not announce a click.
			if (isRealClick)
			{
				_messageBus.Publish (new GameEntityClickedMessage (this, Owner));
			}
			// The click counts as handled if a module accepted it or a menu opened.
			return clickModule != null || contextMenuShown;
		}

		public bool ShowContextMenu ()
		{
			if (!DisableInteraction)
			{
				// The first provider not flagged AvoidContextMenuWhenHandled supplies the menu. If
				// there is none, no visibility handler is called and false is returned.
				var contextMenuProvider = Owner.GetModules <IContextMenuProvider> ().FirstOrDefault (e => !e.AvoidContextMenuWhenHandled);
				if (contextMenuProvider != null)
				{
					var visibilityHandlers = Owner.GetModules <IContextMenuVisibilityHandler> ();
					foreach (var visibilityHandler in visibilityHandlers)
					{
						// Visibility handlers are told before and after the menu message is
						// published, and they learn of closing through OnContextMenuClosed.
						visibilityHandler.OnContextMenuPreOpen ();
					}
					_messageBus.Publish (new ShowContextMenuMessage (this, contextMenuProvider.ContextMenu, Owner,
					                                                 new ContextMenuBaseConfig () { OnClosed = OnContextMenuClosed }));
					foreach (var visibilityHandler in visibilityHandlers)
					{
						visibilityHandler.OnContextMenuOpened ();
					}
					return true;
				}
			}
			return false;
		}

		private bool HandleMoveAndClick ()
		{
			// The click runs only after the player arrives, and its result is dropped. The return
			// value only says whether the move started.
			return MoveAndDoSomething (() => HandleClick (), null);
		}

		private void OnContextMenuClosed ()
		{
			// If the owner has been cleared by the time the menu closes, no handler is notified.
			if (Owner != null)
			{
				foreach (var visibilityHandler in Owner.GetModules <IContextMenuVisibilityHandler> ())
				{
					visibilityHandler.OnContextMenuClosed ();
				}
			}
		}

		private bool HandleDrop (IDragObjectDataProvider itemBeingDragged)
		{
			// A drop is accepted only if at least one drop handler may take the dragged source.
			if (itemBeingDragged != null && Owner.GetModules <IEntityDropHandler> ().Any (e => e.MayDrop (itemBeingDragged.DragSource)))
			{
				Action toDo = () => {
					foreach (var dropHandler in Owner.GetModules <IEntityDropHandler> ())
					{
						// MayDrop is asked again on arrival, and every handler that still accepts
						// the source handles it, so more than one can act.
						if (dropHandler.MayDrop (itemBeingDragged.DragSource))
						{
							dropHandler.HandleDrop (itemBeingDragged.DragSource);
						}
					}
				};
				MoveAndDoSomething (toDo, null);
				// True is returned whether or not the move could start.
				return true;
			}
			return false;
		}
		
		#endregion
	}
	
}
