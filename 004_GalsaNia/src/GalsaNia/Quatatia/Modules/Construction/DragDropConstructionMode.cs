/*
 * Drag-and-drop mode for placing a construction item from an inventory slot into the park. On
 * creation it builds a preview entity from the slot item's construction plan. Each cell change
 * moves the preview, publishes a move message and republishes the valid and invalid cell
 * highlights. Commit places the item only if no cell is invalid and the pointer's entered object
 * is named "DPad"; otherwise it removes the preview. Construct walks the player to the spot, and
 * after the ground-use animation, OnConstructionPlaced builds a fresh entity and rechecks
 * placement. Cancel removes the preview and discards the slot item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.WebServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Construction
{
	public class DragDropConstructionMode : DragDropDragMode
	{
	    /// <summary>
	    /// Preview entity in the mirrored state; it is removed from the current instance's entity
	    /// manager on cancel, on a failed commit and in Construct.
	    /// </summary>
	    protected GameEntity _entity;
		protected readonly IPlacableModule _placableModule;
        /// <summary>
        /// Reasons filled by the latest GetInvalidCells call on the preview.
        /// </summary>
        protected IEnumerable<NotPlacableReason> _invalidReasons;
        protected IInventorySlot _inventorySlot;
        protected IInventoryManager _inventoryManager;
        private IFactoryManager _factoryManager;
        private GameEntityType _entityType;

        public DragDropConstructionMode(DragDropManager manager, IMessageBus messageBus, IInventorySlot draggedObject, Image cursor, DragDropControle controle) : base(manager, messageBus, draggedObject, cursor, controle)
        {
            _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            _inventoryManager = ServiceLocator.Instance.GetService<IInventoryManager>();
            _inventorySlot = draggedObject;
            // Expects the slot item's template to carry a construction plan, since the preview is
            // built from it.
            var plan = _inventorySlot.Item.ProductTemplate.GetExtensionData<IConstructionPlan>();
            _entity = _factoryManager.CreateNewEntityFromPlan(plan, null, true);
	        _entity.CurrentState = GameEntityState.mirrored;
			_entityType = _entity.GetModule<Core.Game.Entities.Modules.ITemplateNameProviderModule>().GameEntityType;
            _placableModule = _entity.GetModule<IPlacableModule>();
		}

		protected override void OnCellChanged(Cell cell)
		{
		    // The old cell is captured before moving so the message carries both the previous and
		    // the new cell.
		    var old = _entity.Spatial.Cell;
            base.OnCellChanged(cell);
		    _entity.Spatial.MoveTo(cell);
			_messageBus.Publish(new GameEntityMovedMessage(this, _entity, old, cell));
            // Highlights are recomputed after the move because the invalid cells depend on where
            // the preview stands.
            RenewInvalidCells();
        }

        public override void Cancel()
        {
            base.Cancel();
            ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.RemoveEntity(_entity);
            ClearInValidCells();
            // The slot's item is discarded along with the type-specific text from GetErrorMessage.
            _inventoryManager.DiscardItemInSlot(_inventorySlot, GetErrorMessage());
        }

        protected override string GetErrorMessage()
        {
            // Localization key built from the entity type; for example, type string "x" gives
            // "popup_text_discard_x".
            return Loca.Get("popup_text_discard_" + _entityType.TypeString);
        }

        public override void Commit()
		{
			// The drag is stopped and the cursor and arrows are reset before the placement outcome
			// is decided.
			_running = false;
			_manager.ResetCursor();
			ClearArrows();
		    var invalidCells = _placableModule.GetInvalidCells(out _invalidReasons);
		    var hasInvalidCells = invalidCells.Any();
            // Any invalid cell, or a release over anything other than "DPad", aborts placement.
            if ( hasInvalidCells || _draggedEventData.pointerEnter.name != "DPad")
			{

				// CheckSceneDrop runs only when the placable module does not report the placement
				// as canceled; the preview is removed either way.
				bool hasCanceled = _placableModule.PlacementCanceled();
                if (!hasCanceled)
				{
					CheckSceneDrop();
				}
                ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.RemoveEntity(_entity);
            }
		    else
		    {
		        Construct();
            }

		    // Highlights are cleared on both branches.
		    ClearInValidCells();
        }

        /// <summary>
        /// Virtual, so subclasses can replace how placement finishes. On arrival, success plays
        /// "default_useGround" with OnConstructionPlaced as its callback, and failure runs Cancel.
        /// The preview is removed right after the move starts, so OnConstructionPlaced builds a new
        /// entity instead of reusing the preview.
        /// </summary>
        protected virtual void Construct()
        {
            Action success= () =>
            {
                // If the slot has emptied by arrival time, the animation and the construction are
                // both skipped.
                if (_inventorySlot.Item != null)
                {
                    // The agent's current state name is saved and reapplied right after the
                    // special animation is started.
                    var state = PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC.CurrentStateName;
                    PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_useGround", OnConstructionPlaced, false);
                    PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.SetVisualState(state);
                }
            }; 
            Action fail = () =>
            {
                Cancel();
            };
            _entity.GetModule<EntityInteractionModule>().MoveAndDoSomething(success,fail);
            ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.RemoveEntity(_entity);
        }

        /// <summary>
        /// Callback of the ground-use animation. It rebuilds an entity from the slot item's plan at
        /// _currentCell and checks placement again. With invalid cells, the entity is removed from
        /// the main instance's entity manager; otherwise its data is created from the inventory
        /// slot.
        /// </summary>
        private void OnConstructionPlaced(AnimationResult result)
        {
            if (_inventorySlot.Item != null)
            {
                var plan = _inventorySlot.Item.ProductTemplate.GetExtensionData<IConstructionPlan>();
                if (plan != null)
                {
                    var entity = _factoryManager.CreateNewEntityFromPlan(plan, null, true);
                    entity.Spatial.MoveTo(_currentCell);
                    // This list is replaced by the out parameter on the next call.
                    IEnumerable<NotPlacableReason> invalidReasons = new List<NotPlacableReason>();
                    var placableModule = entity.GetModule<IPlacableModule>();
                    var invalidCells = placableModule.GetInvalidCells(out invalidReasons);
                    var hasInvalidCells = invalidCells.Any();
                    if (hasInvalidCells)
                    {
                        ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.RemoveEntity(entity);
                    }
                    else
                    {
                        entity.GetModule<ParkObjectDataProvider>().CreateFromInventory(_inventorySlot);
                    }
                }
            }

        }


        /// <summary>
        /// Publishes both highlight sets every time: the invalid cells, plus the remaining occupied
        /// cells as valid. For example, with occupied cells {A, B, C} and B invalid, B shows as
        /// invalid and A and C as valid. With no invalid cells, all three show as valid and the
        /// invalid set is emptied.
        /// </summary>
        protected void RenewInvalidCells()
        {
            var invalidCells = _placableModule.GetInvalidCells(out _invalidReasons);
            var hasInvalidCells = invalidCells.Any();
            if (hasInvalidCells)
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowInvalidCellsMessage(this, invalidCells));
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowValidCellsMessage(this, _placableModule.GetOccupiedCells().Except(invalidCells)));

            }
            else
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowValidCellsMessage(this, _placableModule.GetOccupiedCells()));
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowInvalidCellsMessage(this,Enumerable.Empty<Cell>()));
            }
        }

	    /// <summary>
	    /// Publishes empty sets for both highlight kinds, removing all placement highlights.
	    /// </summary>
	    protected void ClearInValidCells()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowInvalidCellsMessage(this, Enumerable.Empty<Cell>()));
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowValidCellsMessage(this, Enumerable.Empty<Cell>()));
        }
    }
}
