/*
 * Shows a tooltip for the skill held by the linked skill view model. Skills backed by a product
 * template are wrapped in a temporary inventory slot so the inventory tooltip is reused; other
 * skills get a plain tooltip with their translated name.
 */
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.ToolTip;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
    public class CombatSkillToolTipTrigger : BaseToolTipTrigger
    {
        public CombatSkillViewModel SkillVM;

        protected override bool MayTrigger()
        {
            // Prevents CreateToolTip from being reached without a skill.
            return SkillVM.Skill != null;
        }

        protected override void CreateToolTip(Vector2 position)
        {
	        if (SkillVM.Skill.ProductTemplate != null)
		    {
			    // The slot and product exist only to feed the inventory tooltip; nothing adds them
			    // to any inventory.
			    VOInventorySlot productSlot = new VOInventorySlot
			    {
				    Item = new VOUserProduct
					{
						ProductId = (string) SkillVM.Skill.ProductTemplate.Id,
						ProductTemplate = SkillVM.Skill.ProductTemplate
					}
			    };
				
					ToolTipManager.Instance.ShowToolTip(new InventorySlotToolTipConfig(productSlot, this), position);
				}
				else
			    {
						// No body text; only the translated skill name is shown.
						ToolTipManager.Instance.ShowToolTip(new ToolTipConfig(SkillVM.Skill.GetTranslatedName(), string.Empty, this), position);
			    }
        }
    }
}
