/*
 * Builds the hover tooltip for one inventory slot. SetData fills a fresh
 * VOBasicToolTipInfoProvider, hands it to InfoDisplay, and toggles the optional combat panel. A
 * locked slot gets only the fixed locked texts. Otherwise title, description, error text, stack
 * sell price and energy gain are taken from the item and its product template.
 */
using System.Linq;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Inventory.ToolTip
{
	public class InventorySlotToolTip : BaseToolTipView<InventorySlotToolTipConfig>
	{
		public BasicToolTipInfo InfoDisplay;
		public CombatToolTipInfo CombatDisplay;

		VOBasicToolTipInfoProvider _basicData;

		public override void SetData(InventorySlotToolTipConfig data)
		{
			_basicData = new VOBasicToolTipInfoProvider();
			// A locked slot shows no item details and hides the combat panel. CombatDisplay may be
			// unassigned, so it is null-checked in both branches.
			if (data.Slot.Locked)
			{
				_basicData.Title = Loca.Get("tooltip_slot_locked_title");
				_basicData.Description = Loca.Get("tooltip_slot_locked_description");
				if (CombatDisplay != null)
				{
					CombatDisplay.gameObject.SetActive(false);
				}
			}
			else
			{
				//basic
				_basicData.Title = data.Slot.Item.ProductTemplate.Translation;
				SetDescription(data.Slot);
				SetErrorMessage(data.Slot);

				//sell price
				if (data.Slot.Item.ProductTemplate.HasExtensionData<IShopItem>())
				{
					// The sell price covers the whole stack, for example SellPrice 5 and Count 3
					// give 15.
					uint sellp = data.Slot.Item.ProductTemplate.GetExtensionData<IShopItem>().SellPrice * (uint)(data.Slot.Item.Count);
					VOPrice sellPrice = new VOPrice(sellp, Currency.Default);
					_basicData.Price = sellPrice;
				}
				else
				{
					// A null price marks items that cannot be sold.
					_basicData.Price = null;
				}

				//energy
				SetEnergy(data.Slot.Item.ProductTemplate);

				//combat
				if (CombatDisplay != null)
				{
					CombatDisplay.gameObject.SetActive(true);
					CombatDisplay.SetData(data.Slot.Item);
				}
			}
			InfoDisplay.Data = _basicData;
		}

		void SetEnergy(IProductTemplate product)
		{
			if (product.HasExtensionData<IConsumable>())
			{
				IConsumable consumable = product.GetExtensionData<IConsumable>();
				// Only the first AddEnergyAction among the effects counts. Non-consumables and
				// consumables without one show 0 energy.
				AddEnergyAction addEnergyAction = consumable.Effects.FirstOrDefault(e => e is AddEnergyAction) as AddEnergyAction;
				if (addEnergyAction != null)
				{
					_basicData.Energy = addEnergyAction.EnergyGain;
				}
				else
				{
					_basicData.Energy = 0;
				}
			}
			else
			{
				_basicData.Energy = 0;
			}
		}

		void SetDescription(IInventorySlot slot)
		{
			string prefix = string.Empty;
			string strAddition = string.Empty;

			if (slot.Item.HasExtensionData<SubInventoryProductData>())
			{
				IInventory inventory = slot.Item.GetExtensionData<SubInventoryProductData>().SubInventory;
				// Counts slots holding an item and passes that as "occupied", next to the total
				// slot count.
				int freeSlots = inventory.Slots.Count(e => e.Item != null);
				int allSlots = inventory.Slots.Count();
				prefix = Loca.Get("tooltip_info_sub_inventory", "occupied", freeSlots.ToString(), "max", allSlots.ToString());
			}
			else if (slot.Item.HasExtensionData<VOTool>())
			{
				VOToolTemplate template = slot.Item.ProductTemplate.GetExtensionData<VOToolTemplate>();
				// The durability percentage is shown only when the template's maximum durability
				// is above 1. It is rounded up, so 3 of 8 gives 37.5, which shows as 38.
				if (slot.Item.ProductTemplate.GetExtensionData<VOToolTemplate>().Durability > 1)
				{
					float durability = slot.Item.GetExtensionData<VOTool>().Durability;
					float durabilityMax = slot.Item.ProductTemplate.GetExtensionData<VOToolTemplate>().Durability;
					int percents = Mathf.CeilToInt(durability / durabilityMax * 100);
					prefix = Loca.Get("tooltip_info_tool", "durability", percents.ToString());
				}
				// The template's durability, amount factor and power are appended on new lines
				// after the description.
				strAddition += "\n" + Loca.Get("tt_product_durability", "durability", template.Durability.ToString());
				strAddition += "\n" + Loca.Get("tt_product_amount_bonus", "bonus", template.AmountFactor.ToString());
				strAddition += "\n" + Loca.Get("tt_product_power", "power", template.Power.ToString());
			}
			if (prefix != string.Empty)
			{
				// The space separates a non-empty prefix from the template description.
				prefix += " ";
			}
			_basicData.Description = prefix + slot.Item.ProductTemplate.DescriptionTranslation + strAddition;
		}

		void SetErrorMessage(IInventorySlot slot)
		{
			if (slot.Item.HasExtensionData<VOTool>())
			{
				float durability = slot.Item.GetExtensionData<VOTool>().Durability;
				// Only a durability of zero or less sets the broken-tool message. Items that are
				// not tools get an empty error message.
				if (durability <= 0)
				{
					_basicData.ErrorMessage = Loca.Get("tooltip_info_tool_broken");
				}
			}
			else
			{
				_basicData.ErrorMessage = string.Empty;
			}
		}
	}
}
