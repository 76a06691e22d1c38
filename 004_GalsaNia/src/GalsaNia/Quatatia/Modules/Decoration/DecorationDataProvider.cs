/*
 * Entity module that backs a placed decoration. It holds the create, update and remove action
 * names, supplies the decoration context menu with its collect and move buttons, and offers a
 * click task to friends who visit. Placing from the inventory adds the template's decoration
 * value, and collecting through CollectDecorationCommand subtracts it again. Collecting first asks
 * for a slot that fits one unit of the plan's product, and an inventory-full popup is shown when
 * none fits.
 */
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Input.Scripts;

using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Decoration.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Visit;

namespace GalsaNia.Quatatia.Modules.Decoration
{
	public class DecorationDataProvider : ParkObjectDataProvider<VODecorationTemplate, VODecoration>, IContextMenuProvider, IContextMenuButtonProvider, IEntityClickedModule, IFriendJobProvider
	{
		/// <summary>
		/// The constructor raises this count and the finalizer lowers it, so it counts providers
		/// that the garbage collector has not yet finalized, not only those still in a park.
		/// </summary>
		public static int InstanceCount = 0;

		IInventoryManager _inventory;
		IConstructionManager _constructions;
		IDecorationManager _decorations;

		public DecorationDataProvider(GameEntity owner, VODecorationTemplate template, VODecoration deco, IBatchManager executionBatchManager, IMessageBus messageBus, IInventoryManager inventory,
			IConstructionManager constructions, IDecorationManager decorations) :
			base(owner, template, deco,GameEntityTypeStone.DECORATIONS, executionBatchManager)
		{
			// Action names are stored on the base class, one for each server-side change to a
			// decoration.
			removalAction = "removeDecoration";
			updateAction = "updateDecoration";
			createAction = "createDecoration";
			_inventory = inventory;
			_constructions = constructions;
			_decorations = decorations;

			InstanceCount++;

			// Plants use their own placement sound instead of the default one.
			if (DecorationType == DecorationType.PLANT)
			{
				_defaultSound = "pflanze_platzieren_sound";
			}
		}

		~DecorationDataProvider()
		{
			InstanceCount--;
		}

		public DecorationType DecorationType
		{
			get { return template.decoration_type; }
		}
		
		#region IContextMenuProvider

		public bool AvoidContextMenuWhenHandled
		{
			get
			{
				return false;
			}
		}

		public Type ContextMenu
		{
			get
			{
				return typeof(DecorationContextMenu);
			}
		}

		#endregion

		/// <summary>
		/// Returns true only in the player's own park; in a friend's park the click is not handled
		/// here.
		/// </summary>
		public bool EntityClicked(bool ownPark)
		{
			if (ownPark)
			{
				return true;
			}

			return false;
		}

		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
			yield return new ContextMenuButtonConfig
			{
				Icon = "einsammeln",
				CloseOnClick = true,
				ClickDelegate = OnRemoveDecoration,
				ToolTip = Loca.Get("collect_decoration")
			};
			yield return new ContextMenuButtonConfig
			{
				Icon = "verschieben",
				CloseOnClick = true,
				ClickDelegate = OnMoveDecoration,
				ToolTip = Loca.Get("move_decoration")
			};
		}

		/// <summary>
		/// In a friend's park the visitor's job at a decoration is one click on it.
		/// </summary>
		public IEnumerable<IFriendTask> GetPotentialFriendJobs()
		{
			yield return new ClickFriendTask(ServiceLocator.Instance.GetService<IMessageBus>(), Owner);
		}

		public override void CreateFromInventory(IInventorySlot inventorySlot)
		{
			base.CreateFromInventory(inventorySlot);
			// Marks the entity as decorated and adds its value; CollectDecorationCommand subtracts
			// the same amount when the decoration is removed.
			Owner.CurrentState = GameEntityState.DECORATED;

			_decorations.ChangeDecorationValue(Template.DecorationValue);
		}

		private void OnMoveDecoration(ContextMenuButton button)
		{
			// Hands the entity to the move construction input mode; the menu closes because
			// CloseOnClick is set.
			ServiceLocator.Instance.GetService<IInputManager>().StartInputMode(new MoveConstructionMode(Owner));
		}

		private void OnRemoveDecoration(ContextMenuButton button)
		{
			// Asks for slots that can take one unit of the product made by this decoration's
			// construction plan.
			var fittingSlots = _inventory.GetFittingSlots(_constructions.GetPlanForObject(Template.Id).ProductTemplate, 1);

			// With no fitting slot nothing is removed, and the player gets the inventory-full
			// popup instead.
			if (fittingSlots.Count() >= 1)
			{
				var command = new CollectDecorationCommand(this, fittingSlots);
				command.Execute();
			}
			else
			{
				ServiceLocator.Instance.GetService<IMessageBus>()
							   .Publish(
									new ShowTextMessage(this, Loca.Get("popup_inventory_full_text"),
										Loca.Get("popup_inventory_full_title"), "fehlt"));
			}
		}
	}
}
