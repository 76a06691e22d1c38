/*
 * Unity UI view for one inventory slot, showing its item image, count label, durability bar, lock
 * icon, equip toggle or action button, and an optional panel for the item's sub-inventory.
 * Assigning Slot runs Refresh, which rebuilds every visual from the slot; bus messages for this
 * slot, for a slot inside its sub-inventory, or for equipping and unequipping it run Refresh
 * again. Toggle and click input is sent up the hierarchy with SendMessageUpwards as "SelectItem",
 * "DeselectItem" and "SlotClicked", the names of InventoryWidget's handlers. Input is ignored
 * while a dialogue is running. The view also supplies the slot as drag data.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.UI;

namespace GalsaNia.Quatatia.Modules.Inventory
{	
	public class InventorySlotViewModel : ViewModelBehavior, IDragObjectDataProvider
	{			
		public ProductImage Image;
		public Text Durability;
		public Image Locked;
		public UnityEngine.Animation Animation;
		public SubInventoryViewModel SubInventory;
		public Toggle Toggle;
		public Button Button;
		public RectTransform ButtonBackground;
		public Text CountLabel;
		public RectTransform CountArea;
		public ProgressBar ProgressBar;

		public Image ToolBrokenIcon;
		public ParticleSystem ToolBrokenEffect;
		
		public RectTransform ItemCompletableEffect;
		
		public BaseToolTipTrigger ToolTipTrigger;

		/// <summary>
		/// Backing field that is written only through the Slot setter, so every assignment is
		/// followed by a Refresh.
		/// </summary>
		private IInventorySlot _slot;
        /// <summary>
        /// Set by Refresh to the item's SubInventoryProductData.SubInventory, or to null when the
        /// slot's item has none; OnSlotChanged and the count label read it.
        /// </summary>
        protected IInventory _subInventory;
        private IDialogueManager _dialogueManager;

        /// <summary>
        /// Assigning null hides the whole game object, because Refresh returns early for a null
        /// slot.
        /// </summary>
        public IInventorySlot Slot
        {
        	get
        	{ 
        		return _slot;
        	}
        	set
        	{
        		_slot = value;
        		Refresh();
        	}
        }

		public string LockedType
		{
			get
			{
				// Yields "locked" or "unlocked" for an assigned slot and an empty string when no
				// slot is set.
				return Slot != null ? Slot.Locked ? "locked" : "unlocked" : string.Empty;
			}
		}

        protected override void registerServices()
        {
            base.registerServices();
            // Taken from the global locator; OnToggleChanged and OnClick dereference it, so it
            // must be resolved before any input arrives.
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
        }

        protected override void Init ()
        {
			base.Init();

            // The broken-tool effect starts hidden, and Refresh shows it only once a tool's
            // durability reaches zero.
            if (ToolBrokenEffect != null)
            {
                ToolBrokenEffect.gameObject.SetActiveWithCheck(false);
            }

            AddSubscribtionForCleanup (_bus.Subscribe<InventorySlotChangedMessage>(OnSlotChanged));
            // The slot is compared by reference, so only the view bound to the equipped slot
            // refreshes.
            AddSubscribtionForCleanup (_bus.Subscribe<Quatatia.Modules.Items.Equipment.EquippedMessage>(msg =>
            {
                if (msg.Slot == Slot)
                {
                    Refresh();
                }
            }));

			AddSubscribtionForCleanup (_bus.Subscribe<UnequippedMessage>(OnUnequipped));
		}

        private void OnUnequipped(UnequippedMessage msg)
		{
			// Checking PrevSlot too means that when equipment moves, the view of the slot it left
			// also refreshes.
			if (msg.Slot == Slot || msg.PrevSlot == Slot) 
			{
				Refresh();
			}
		}

		protected virtual void Refresh()
		{
            if (this.Slot == null)
            {
                this.gameObject.SetActive(false);
                return;
            }
            else
            {
                this.gameObject.SetActive(true);
            }

			// Worked out again on every refresh, so it returns to null once the container item
			// leaves the slot.
			this._subInventory = this.Slot.Item != null && this.Slot.Item.HasExtensionData<SubInventoryProductData>() ? this.Slot.Item.GetExtensionData<SubInventoryProductData>().SubInventory : null;

            if (Image != null)
			{
				this.Image.gameObject.SetActive(true);
				// A hidden slot keeps its image object active but shows no product.
				if (this.Slot.Item != null && !this.Slot.Hidden)
				{
					Image.Product = this.Slot.Item.ProductTemplate;
				}
				else
				{
					this.Image.Product = null;
				}
			}

			// disabled hides the equip toggle and enables the Button. It is set for a container
			// item in a top-level inventory, or for any convertible, consumable, combat-skill or
			// equipment item, because InventoryWidget.SlotClicked handles those. A container that
			// is itself inside a VOSubInventory still gets the toggle.
			var disabled = false;

			if(_subInventory != null && Slot.Inventory is VOSubInventory == false && !Slot.Hidden)
			{
				disabled = true;
			}
			else if (Slot.Item != null)
			{
	            if (Slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>() ||
	                Slot.Item.ProductTemplate.HasExtensionData<IConsumable>() ||
	                Slot.Item.ProductTemplate.HasExtensionData<ICombatSkill>() ||
	                Slot.Item.HasExtensionData<IEquipment>())
	            {
	                disabled = true;
	            }
			}
			
			if(Toggle != null)
			{
	            Toggle.gameObject.SetActive(!disabled);
	            Toggle.interactable = this.Slot.Item != null;
	            // After this sync isOn equals Equipped, and OnToggleChanged's equality check then
	            // stops the change from being sent upward as a select or deselect.
	            if (this.Slot.Equipped != Toggle.isOn)
	            {
	                Toggle.isOn = this.Slot.Equipped;
	            }
			}
			
			if(Button != null)
			{
				// The button is enabled when the toggle is hidden, so each slot offers a single
				// control, and on a locked slot, which is clicked to buy it.
				Button.interactable = disabled || Slot.Locked;

				if (ButtonBackground != null)
				{
					ButtonBackground.gameObject.SetActive(disabled);
				}
			}

			// Refresh only ever turns the tooltip on; ToggleSubInventory is what turns it off
			// while the panel is open.
			if (ToolTipTrigger != null && !Slot.Hidden)
			{
				ToolTipTrigger.enabled = true;
			}

			if (Locked != null)
			{
				Locked.gameObject.SetActive(Slot.Locked);
			}
					
			if(SubInventory != null)
			{
				if(_subInventory != null && !Slot.Hidden)
				{
					// Toggle is dereferenced without a check here, so Toggle must be assigned
					// whenever a SubInventory panel is.
					SubInventory.SetData(_subInventory, Toggle.group);
				}
				else
				{
					SubInventory.gameObject.SetActive(false);
				}
			}
			
			if(CountLabel != null)
			{
			    // The label is shown for stacks above one and for every convertible, even at count
			    // 1. A convertible with 3 of 5 required reads "3/5", and a plain stack of 4 reads
			    // "4x". A container stack above one takes this branch, not the filled-slot branch.
			    if (this.Slot.Item != null && (this.Slot.Item.Count > 1 || this.Slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>()) && !Slot.Hidden)
			    {
			        CountLabel.gameObject.SetActive(true);

			        if (this.Slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>())
			        {
			            var extensionData = this.Slot.Item.ProductTemplate.GetExtensionData<ConvertibleProductExtension>();
			            var maxCount = extensionData.RequiredAmount;
			            CountLabel.text = this.Slot.Item.Count + "/" + maxCount;
			        }
			        else
			        {
			            CountLabel.text = this.Slot.Item.Count + "x";
			        }

                    if (CountArea != null)
                    {
                        CountArea.gameObject.SetActive(true);
                    }
			    }
			    else if (this.Slot.Item != null && this._subInventory != null && !Slot.Hidden)
                {
					// For container items the label counts filled slots against all slots, so 2
					// filled out of 6 reads "2/6".
					var count = this._subInventory.Slots.Count(s => s.Item != null);
                    CountLabel.text = count + "/" + this._subInventory.Slots.Count();
					CountLabel.gameObject.SetActive(true);

					if (CountArea != null)
					{
						CountArea.gameObject.SetActive(true);
					}
                }
                else
			    {
			        CountLabel.gameObject.SetActive(false);

                    if (CountArea != null)
                    {
                        CountArea.gameObject.SetActive(false);
                    }
                }
			}

			if (this.ProgressBar != null)
			{
				if (this.Slot.Item != null && !Slot.Hidden)
				{
				// The bar appears only for repairable items whose template durability is above 1.
				// ToolBrokenIcon and ToolBrokenEffect are used without null checks, so they must
				// be assigned whenever ProgressBar is.
				if (this.Slot.Item.HasExtensionData<IRepearable>() && this.Slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability > 1)
						{
						this.ProgressBar.gameObject.SetActiveWithCheck(true);
						this.ProgressBar.MaxAmount = this.Slot.Item.ProductTemplate.GetExtensionData<IRepearableTemplate>().Durability;
						var durability = this.Slot.Item.GetExtensionData<IRepearable>().Durability;
						this.ProgressBar.CurrentAmount = durability;
						ToolBrokenIcon.gameObject.SetActiveWithCheck(durability <= 0);

						// PlayedBrokenEffect is stored on the item, so the effect starts once per
						// broken item and not on every refresh. For example, at durability 0 of 10
						// the bar reads 0/10, the icon shows, and the effect plays once.
						if (!this.Slot.Item.GetExtensionData<IRepearable>().PlayedBrokenEffect && durability <= 0)
						{
							ToolBrokenEffect.gameObject.SetActiveWithCheck(true);
							this.Slot.Item.GetExtensionData<IRepearable>().PlayedBrokenEffect = true;
						}
					}
					else
					{
						ToolBrokenIcon.gameObject.SetActiveWithCheck(false);
						ToolBrokenEffect.gameObject.SetActiveWithCheck(false);
						this.ProgressBar.gameObject.SetActiveWithCheck(false);
					}
				}
				else
				{
					ToolBrokenIcon.gameObject.SetActiveWithCheck(false);
					ToolBrokenEffect.gameObject.SetActiveWithCheck(false);
					this.ProgressBar.gameObject.SetActiveWithCheck(false);
				}
			}

            if (ItemCompletableEffect != null)
            {
                if (Slot.Item != null && this.Slot.Item.ProductTemplate.HasExtensionData<ConvertibleProductExtension>())
                {
                    var extensionData = this.Slot.Item.ProductTemplate.GetExtensionData<ConvertibleProductExtension>();

                    // Shown once the stack reaches the required amount, for example at 5 of 5 but
                    // not at 4 of 5.
                    ItemCompletableEffect.gameObject.SetActive(this.Slot.Item.Count >= extensionData.RequiredAmount);
                }
                else
                {
                    this.ItemCompletableEffect.gameObject.SetActive(false);
                }
            }
        }

		/// <summary>
		/// A selection is sent up only when it differs from the slot's equipped state, which keeps
		/// Refresh's own toggle sync from echoing back.
		/// </summary>
		public virtual void OnToggleChanged (bool selected)
		{
            if (_dialogueManager.InDialogue)
            {
                return;
            }

			if (selected != Slot.Equipped)
			{
				base.gameObject.SendMessageUpwards(selected ? "SelectItem": "DeselectItem", Slot);
			}
		}

		/// <summary>
		/// SlotClicked is sent first. For slots outside a sub-inventory the panel is then flipped,
		/// which reads SubInventory.gameObject without a null check, so such views need
		/// SubInventory assigned.
		/// </summary>
		public void OnClick()
		{
            if (_dialogueManager.InDialogue)
            {
                return;
            }

			if (Slot.Hidden)
				return;

		    base.gameObject.SendMessageUpwards("SlotClicked", Slot);
            if (Slot.Inventory is VOSubInventory == false)
                ToggleSubInventory(!SubInventory.gameObject.activeSelf);
		}
		
		/// <summary>
		/// Does nothing without a panel or a container item. The tooltip is turned off while the
		/// panel is open and back on when it closes.
		/// </summary>
		public void ToggleSubInventory(bool show)
		{
			if (this.SubInventory == null || this._subInventory == null)
				return;

			this.SubInventory.gameObject.SetActive(show);
			if (ToolTipTrigger != null)
			{
				this.ToolTipTrigger.enabled = !show;
			}
		}
		
		/// <summary>
		/// The argument is ignored; this always closes this view's own panel.
		/// </summary>
		public void CloseSubInventory(IInventory subInventory)
		{
			ToggleSubInventory(false);
		}
		
		public object DragSource
		{
			get
			{
				// Yields null for an empty slot, and the slot itself otherwise.
				return Slot.Item != null ? Slot : null;
			}
		}

		public Transform DragObjectPosition
		{
			get { return this.gameObject.transform; }
		}

		public DragDropControle DragControle
		{
			// Each read builds a new control with border scrolling turned off.
			get { return new DragDropControle(this) {ShouldScrollAtBorder = false}; }
		}

		public Sprite Sprite
		{
		    get { return this.Image.Product.GetProductImageSprite(); }
		}

		public void Animate()
		{
			// PlayQueued starts the "InventorySlot" clip after any clip that is already playing.
			this.Animation.PlayQueued("InventorySlot");
		}

		private void OnSlotChanged(InventorySlotChangedMessage msg)
		{
			// Refreshing on changes to slots inside the sub-inventory keeps the "filled/total"
			// label current.
			if (msg.Slot == this.Slot || (this._subInventory != null && this._subInventory.Slots.Contains(msg.Slot)))
			{
				Refresh();
			}
		}

		public void ShowCombinationEffect()
		{
			var position = gameObject.transform.position;
			// The effect is published at the slot's world position, and whatever handles
			// EffectMessage plays it.
			var effect = new CompleteItemEffect(position);
			_bus.Publish(new EffectMessage(this, effect));
		}
    }
}
