/*
 * Moves a material supplier's products into the inventory through the base product-collection
 * command. It then removes the supplier's entity from the main park. For each inventory slot the
 * base command fills, it publishes an overlay effect. The effect flies the product's sprite from
 * the supplier's on-screen position to that slot.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.MaterialSupplier.Commands
{
    public class CollectMaterialSupplierCommand : CollectProductCommand
    {
        private MaterialSupplierDataProvider _materialSupplier;

        public CollectMaterialSupplierCommand(
            MaterialSupplierDataProvider decoration,
            IEnumerable<InventorySlotUpdateInfo> infos)
            : base(infos, true)
        {
            _materialSupplier = decoration;
        }

        protected override void ExecuteCommand()
        {
            // The base collection runs first, so OnProductAdded effects are triggered while the
            // supplier still exists.
            base.ExecuteCommand();

            // Always removes from the main park's entity manager, whichever park is current.
            _instanceManager.Main.EntityManager.RemoveEntity(_materialSupplier.Owner);
        }

        public override string CommandName
        {
            get { return "collectMaterialSupplier"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            data.Add("instance_id", _materialSupplier.Id);
        }

        protected override void OnProductAdded(InventorySlotUpdateInfo info)
        {
            // Converts the supplier's cell to a screen point on the "UI_Ingame" canvas as the
            // effect's start.
            Vector2 startPos = WorldGUIUtils.World2UIPosition(_materialSupplier.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");

            IConstructionManager constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();

            var moveEffect = new MoveSpriteVisualEffect(
                ProductUtils.GetProductImageSprite(constructionManager.GetPlanForObject(_materialSupplier.Template.Id).ProductTemplate),
                startPos,
                InventoryWidget.Instance.GetSlotPosition(info.Slot),
                EffectLayer.Overlay,
                "DroppedResourceEffect");
            _messageBus.Publish(new EffectMessage(this, moveEffect));
        }
    }
}
