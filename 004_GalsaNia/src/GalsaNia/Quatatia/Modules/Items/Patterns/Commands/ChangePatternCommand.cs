/*
 * Command that applies a pattern product from an inventory slot to one texture slot of a park
 * object. On execution it loads the pattern texture from Resources, sets it on the object's mesh
 * materials, records the pattern in the object's data so the choice persists, adjusts the
 * decoration value and consumes one pattern from the slot. AddTransferData describes the same
 * change with entity, texture slot, slot and product ids.
 */
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Park;
using UnityEngine;


namespace GalsaNia.Quatatia.Modules.Items.Patterns.Commands
{
    public class ChangePatternCommand : AbstractCommand
	{
		private ParkObjectDataProvider _parkObj;
		private IInventorySlot _patternSlot;
        private string _textureSlot;
		private IUserProduct _product;

		private IDecorationManager _decorations;
		private IInventoryManager _inventory;

		public ChangePatternCommand(ParkObjectDataProvider parkObj, IInventorySlot patternSlot, string textureSlot)
		{
			_parkObj = parkObj;
			_patternSlot = patternSlot;
			_textureSlot = textureSlot;

			_inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
			_decorations = ServiceLocator.Instance.GetService<IDecorationManager>();
            // The product is kept from construction instead of being read from the slot later,
            // because the slot's contents change when a pattern is consumed.
            _product = patternSlot.Item;
        }

        public override string CommandName {
            get{ return "changePattern";}
		}

		protected override void ExecuteCommand()
		{
			// The texture is loaded from Resources under "Textures/Patterns/" plus the template's
			// PatternSkin name.
			var tex = Resources.Load<Texture>("Textures/Patterns/"+_patternSlot.Item.ProductTemplate.GetExtensionData<IPatternTemplate>().PatternSkin);

            var renderers = (_parkObj.Owner.Renderer as MeshRenderModule).PrefabInstance.GetComponentsInChildren<MeshRenderer>();
            foreach (var childRenderer in renderers)
            {
                // Reading materials gives each renderer its own material instances, so other
                // objects that share those materials keep their texture. _textureSlot is used as
                // the shader texture property name.
                foreach(var m in childRenderer.materials)
                    m.SetTexture(_textureSlot, tex);
            }
            if (_parkObj.Data.Patterns == null)
            {
                _parkObj.Data.Patterns = new List<VOPattern>();
            }
            // At most one pattern is kept per texture slot: an existing entry is updated,
            // otherwise a new one is added.
            var pattern = _parkObj.Data.Patterns.FirstOrDefault(e => e.TextureSlot == _textureSlot);                


            if (pattern != null)
            {
                pattern.PatternTexture = _patternSlot.Item.ProductTemplate.GetExtensionData<IPatternTemplate>().PatternSkin;
            }
            else
            {
                _parkObj.Data.Patterns.Add(new VOPattern
                {
                    PatternTexture = _patternSlot.Item.ProductTemplate.GetExtensionData<IPatternTemplate>().PatternSkin,
                    TextureSlot = _textureSlot,
                    ProductId = (string)_patternSlot.Item.ProductTemplate.Id
                });
            }

			_decorations.ChangeDecorationValue(_patternSlot.Item.ProductTemplate.GetExtensionData<IPatternTemplate>().DecorationValue);
            // This step must stay last, since every earlier step reads _patternSlot.Item.
            _inventory.RemoveFromSlot(_patternSlot, 1);

		}

		/// <summary>
		/// Uses the product captured at construction rather than the slot's current item.
		/// </summary>
		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("game_entity_type", _parkObj.GameEntityType.TypeString);
            data.Add("game_entity_instance_id", _parkObj.Data.Id);
            data.Add("texture_slot", _textureSlot);
            data.Add("slot_id", _patternSlot.Id);
			data.Add("product_id", _product.ProductId);
		}
	}
}
