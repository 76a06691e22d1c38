/*
 * UI parts for equipment slots. Two drop handlers accept a product or an inventory slot when any
 * of its categories matches the target slot's categories, then send a message up the object
 * hierarchy. A tooltip trigger and a slot view model show the item, a default image and a
 * durability bar. The handlers and the tooltip read their slot through EquipmentSlotViewModel, so
 * SetData must be called on it first.
 */
using System;
using System.Linq;
using GalsaNia.Code.Scripts.DebugOnScreen;
using GalsaNia.Core.Messages;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.DragDrop;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public class DropProductOnEquipmentSlotHandler : DropProductHandler
	{
		public EquipmentSlotViewModel SlotViewModel;

		protected override bool MayDrop(IUserProduct product)
		{
			// The checks run in order: the base check, then the MayEquip flag set by SetData, then
			// the category overlap.
			return base.MayDrop(product) && SlotViewModel.MayEquip && CheckEquipment(product);
		}

		private bool CheckEquipment(IUserProduct product)
		{
			// Any shared category is enough. For example, product categories {head,
			// combatEquipment} against slot categories {head} pass.
			if (product.ProductTemplate.Categories.Any((ProductCategory c) => SlotViewModel.Slot.Categories.Contains(c)))
			{
				return true;
			}
			return false;
		}

		protected override void InternalDrop(IUserProduct droppedObject)
		{
			if (Action != null && SlotViewModel != null)
			{
				// Unity's SendMessageUpwards calls the method named by Action on this object and
				// its parents.
				base.gameObject.SendMessageUpwards(Action, new ProductDroppedOnSlot
				{
					Product = droppedObject,
					Slot = SlotViewModel.Slot
				});
			}
		}
	}
	
	public class DropSlotOnEquipmentSlotHandler : DropHandler<IInventorySlot>, IDebugOnScreenProvider
	{
		public EquipmentSlotViewModel SlotViewModel;

        protected override void InternalPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.InternalPointerExit(eventData);
        }

		protected override void InternalPointerEnter(UnityEngine.EventSystems.PointerEventData eventData, IInventorySlot droppedObject)
		{
			base.InternalPointerEnter(eventData, droppedObject);
		}

		protected override bool MayDrop(IInventorySlot slot)
		{
			// Empty source slots are rejected before the category overlap check.
			if (slot.Item != null && slot.Item.ProductTemplate.Categories.Any((ProductCategory c) => SlotViewModel.Slot.Categories.Contains(c)))
			{
				return true;
			}
			return false;
		}

		protected override void InternalDrop(IInventorySlot droppedObject)
		{
			if (Action != null && SlotViewModel != null)
			{
				base.gameObject.SendMessageUpwards(Action, new SlotDroppedOnSlot
				{
					SlotFrom = droppedObject,
					SlotTo = SlotViewModel.Slot
				});
			}
		}

		public string GetInfo()
		{
			// Supplies no debug text.
			return string.Empty;
		}
	}

    public class EquipmentSlotToolTipTrigger : BaseToolTipTrigger
    {
        public EquipmentSlotViewModel Slot;

        protected override bool MayTrigger()
        {
            // A tooltip is shown for an occupied slot, or for a locked slot even when it is empty.
            return (Slot.Slot != null && Slot.Slot.Item != null) || Slot.Slot.Locked;
        }

        protected override void CreateToolTip(UnityEngine.Vector2 position)
        {
            ToolTipManager.Instance.ShowToolTip(new Quatatia.Modules.Inventory.ToolTip.InventorySlotToolTipConfig(Slot.Slot, this), position);
        }
    }

	public class EquipmentSlotViewModel : ViewModelBehavior, IDragObjectDataProvider
	{
		public ProductImage Image;
		public UnityEngine.UI.Image DefaultImage;

		public UnityEngine.UI.Text Durability;

		public ProgressBar ProgressBar;

		public UnityEngine.UI.Image ToolBrokenIcon;

		private IInventorySlot _slot;

		private bool _mayEquip;

		public ProductCategory AllowedEquipment = ProductCategory.head;

		public bool MayEquip
		{
			get
			{
				return _mayEquip;
			}
		}

		public IInventorySlot Slot
		{
			get
			{
				return _slot;
			}
		}

		/// <summary>
		/// Stores the slot and whether equipping is allowed, then redraws the view. A null slot
		/// hides the whole object.
		/// </summary>
		public void SetData(IInventorySlot slot, bool mayEquip)
		{
			_slot = slot;
			_mayEquip = mayEquip;
			Refresh();
		}

		protected virtual void Refresh()
		{
			if (Slot == null)
			{
				base.gameObject.SetActive(false);
			}
			else
			{
				base.gameObject.SetActive(true);
				// With an item, the template picture replaces the default image; with no item, the
				// default image shows.
				if (Image != null)
				{
					Image.gameObject.SetActive(true);
					if (Slot.Item != null)
					{
						Image.Product = Slot.Item.ProductTemplate;
						if (DefaultImage != null)
						{
							DefaultImage.gameObject.SetActive(false);
						}
					}
					else
					{
						Image.Product = null;
						if (DefaultImage != null)
						{
							DefaultImage.gameObject.SetActive(true);
						}
					}
				}
				else if (DefaultImage != null)
				{
					DefaultImage.gameObject.SetActive(true);
				}
				if (ProgressBar != null)
				{
					if (Slot.Item != null)
					{
						// The bar appears only when the template's maximum durability exceeds 1.
						// Example: maximum 100 and current 0 shows an empty bar plus the broken
						// icon. ToolBrokenIcon must be assigned whenever ProgressBar is.
						if (Slot.Item.ProductTemplate.GetExtensionData<IEquipmentTemplate>().Durability > 1)
						{
							ProgressBar.gameObject.SetActiveWithCheck(true);
							ProgressBar.MaxAmount = Slot.Item.ProductTemplate.GetExtensionData<IEquipmentTemplate>().Durability;
							float durability = Slot.Item.GetExtensionData<IEquipment>().Durability;
							ProgressBar.CurrentAmount = durability;
							ToolBrokenIcon.gameObject.SetActiveWithCheck(durability <= 0f);
						}
						else
						{
							ToolBrokenIcon.gameObject.SetActiveWithCheck(false);
							ProgressBar.gameObject.SetActiveWithCheck(false);
						}
					}
					else
					{
						ToolBrokenIcon.gameObject.SetActiveWithCheck(false);
						ProgressBar.gameObject.SetActiveWithCheck(false);
					}
				}
			}
		}

		public void OnClick()
		{
			// Parents receive the clicked slot through a "SlotClicked" message.
			base.gameObject.SendMessageUpwards("SlotClicked", Slot);
		}

		public object DragSource
		{
			get
			{
				// Empty slots provide no drag source, so nothing can be dragged out of them.
				return (Slot.Item == null) ? null : Slot;
			}
		}


		public UnityEngine.Transform DragObjectPosition
		{
			get
			{
				return base.gameObject.transform;
			}
		}

		public DragDropControle DragControle
		{
			get
			{
				// A new control is built on every access, with scrolling at the border turned off.
				return new DragDropControle(this)
				{
					ShouldScrollAtBorder = false
				};
			}
		}

		public UnityEngine.Sprite Sprite
		{
			get
			{
				// Reads Image.Product, so Image must be assigned.
				return  ProductUtils.GetProductImageSprite(Image.Product);
			}
		}
	}
}
