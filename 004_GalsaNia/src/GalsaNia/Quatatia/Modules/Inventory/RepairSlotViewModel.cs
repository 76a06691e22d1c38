/*
 * Shows one item placed for repair: its product image, a durability bar, and a broken-tool icon
 * and effect. It also supplies drag-and-drop data and a combination effect. Assigning Item is the
 * only path into Refresh, which re-enables the slot and rebuilds every shown part from the item's
 * current durability and its template's maximum. Clicking the slot passes the clear request up the
 * hierarchy by method name, so the slot holds no reference to its owner.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class RepairSlotViewModel : ViewModelBehavior, IDragObjectDataProvider
	{
		public ProductImage Image;
		public UnityEngine.Animation Animation;
		public Button Button;
		public RectTransform ButtonBackground;
		public ProgressBar ProgressBar;
		public Image ToolBrokenIcon;
		public ParticleSystem ToolBrokenEffect;
		public RectTransform ItemCompletableEffect;

		IUserProduct _item;

		

		public RepairSlotViewModel ()
		{
		}

		/// <summary>
		/// Setting the item, including to null, redraws the slot at once, so callers need no
		/// separate refresh.
		/// </summary>
		public IUserProduct Item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
				Refresh();
			}
		}

		protected override void registerServices ()
		{
			base.registerServices ();
		}

		protected override void Init ()
		{
			base.Init ();
		}

		protected virtual void Refresh ()
		{
			gameObject.SetActive (true);
			if (Image != null) {
				Image.gameObject.SetActive (true);

				if (Item != null) {
					Image.Product = Item.ProductTemplate;
				} else {
					Image.Product = null;
				}
			}
			if (Button != null) {
				Button.interactable = true;
				if(ButtonBackground != null) {
					ButtonBackground.gameObject.SetActive(true);
				}
			}
			//Enable / disable progressbar
			if (ProgressBar != null) {
				// The bar appears only for templates whose maximum durability is above 1.
				// Single-use items and an empty slot take the else branch, which hides the bar,
				// the icon and the effect.
				if (Item != null && Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability > 1) {
					ProgressBar.gameObject.SetActiveWithCheck(true);
					ProgressBar.MaxAmount = Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability;
					float val = Item.GetExtensionData<IRepearable>().Durability;
					ProgressBar.CurrentAmount = val;

					// Example: template durability 10 with current durability 0 gives a bar at 0
					// of 10 with the broken icon shown. Current durability 4 gives 4 of 10 and
					// hides the icon.
					ToolBrokenIcon.gameObject.SetActiveWithCheck (val <= 0);
					// PlayedBrokenEffect is stored on the item, so the broken effect is switched
					// on once per item rather than on every refresh of a broken tool.
					if(!Item.GetExtensionData<IRepearable>().PlayedBrokenEffect && val <= 0)
					{
						ToolBrokenEffect.gameObject.SetActiveWithCheck(true);
						Item.GetExtensionData<IRepearable>().PlayedBrokenEffect = true;

					}
				}else
				{
					ToolBrokenIcon.gameObject.SetActiveWithCheck (false);
					ToolBrokenEffect.gameObject.SetActiveWithCheck (false);
					ProgressBar.gameObject.SetActiveWithCheck(false);
				}
			}
		}

		public void OnClick ()
		{
			// Unity's SendMessageUpwards calls a method named ClearRepairSlot on components of
			// this object and its parents, so the string must match the receiver's method name.
			SendMessageUpwards ("ClearRepairSlot");
			
		}

		public void Animate ()
		{
			Animation.PlayQueued ("InventorySlot");
		}

		#region IDragObjectDataProvider implementation

		public object DragSource
		{
			get
			{
				return Item ;
			}
		}

		public Transform DragObjectPosition
		{
			get
			{
				return gameObject.transform;
			}
		}

		public DragDropControle DragControle
		{
			get
			{
				return new DragDropControle(this) { ShouldScrollAtBorder = false };
			}
		}

		public Sprite Sprite
		{
			get
			{
				// Reads the sprite from the image's current product, so it depends on Refresh
				// having set Image.Product.
				return Image.Product.GetProductImageSprite();
			}
		}

		#endregion
		public void ShowCombinationEffect()
		{
			CompleteItemEffect placementEffect = new CompleteItemEffect(gameObject.transform.position);
			_bus.Publish(new EffectMessage(this, placementEffect));
		}
	}


	public class RepairSlotData
	{
		public IInventorySlot Slot;

		public RepairSlotData (IInventorySlot slot)
		{
			Slot = slot;
		}
	}

}
